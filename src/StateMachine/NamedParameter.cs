using System;
using System.Globalization;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// A graph parameter. A constant one holds its own value. A linked one (IsConstant false) reads
	/// and writes the parameter named Reference of its machine, else the global one of that name,
	/// else its own value.
	/// </summary>
	[Serializable]
	public class NamedParameter : ScriptableObject
	{
		[SerializeField]
		bool isConstant = true;
		[SerializeField]
		string reference;
		[SerializeField]
		string referenceUid = string.Empty;
		public StateMachine stateMachine;

		/// <summary>
		/// The lookup name: the object name without the "(Clone)" that a copy adds.
		/// </summary>
		public string Name { get { return (name ?? string.Empty).Replace("(Clone)", string.Empty); } }
		public bool IsConstant { get { return isConstant; } }
		public string Reference { get { return reference; } }
		public string ReferenceUid { get { return referenceUid; } }

		public virtual bool Equals(NamedParameter other)
		{
			return other != null && Name == other.Name && IsConstant == other.IsConstant && Reference == other.Reference;
		}

		protected virtual void OnEnable()
		{
		}

		/// <summary>
		/// The public Value of the concrete type, untyped; a set converts to its type.
		/// </summary>
		internal object RawValue
		{
			get { return GetType().GetProperty("Value").GetValue(this, null); }
			set {
				var property = GetType().GetProperty("Value");
				property.SetValue(this, Cast(value, property.PropertyType), null);
			}
		}

		NamedParameter Linked()
		{
			if (isConstant) {
				return null;
			}
			NamedParameter parameter = stateMachine != null ? stateMachine.GetPrameter(reference) : null;
			return parameter ?? GlobalParameterCollection.GetParameter(reference);
		}

		protected object GetValue(object value, Type type)
		{
			NamedParameter linked = Linked();
			return linked == null ? value : Cast(linked.RawValue, type);
		}

		protected void SetValue(object value)
		{
			NamedParameter linked = Linked();
			if (linked != null) {
				linked.RawValue = value;
			}
		}

		static object Cast(object value, Type type)
		{
			if (value == null) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value)) {
				return value;
			}
			return type == typeof(string) ? value.ToString() : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
