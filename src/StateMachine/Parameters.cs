/*
 * Each typed parameter keeps its own serialized value, and its Value goes through NamedParameter's
 * GetValue and SetValue. As a result, a linked parameter reads and writes the parameter it names,
 * converted to this type.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StateMachine
{
	[Serializable]
	public class BoolParameter : NamedParameter
	{
		[SerializeField]
		bool value;
		/// <summary>
		/// The setter writes its own field first, then the linked parameter; the getter returns the
		/// linked value when one is found, so the own field is ignored.
		/// </summary>
		public bool Value { get { return (bool)GetValue(value, typeof(bool)); } set { this.value = value; SetValue(value); } }
		/// <summary>
		/// Lets actions use the parameter where a bool is expected.
		/// </summary>
		public static implicit operator bool(BoolParameter parameter) { return parameter.Value; }
	}

	[Serializable]
	public class IntParameter : NamedParameter
	{
		[SerializeField]
		int value;
		/// <summary>
		/// A linked float is converted by Convert.ChangeType; for example, 2.7 reads as 3.
		/// </summary>
		public int Value { get { return (int)GetValue(value, typeof(int)); } set { this.value = value; SetValue(value); } }
		public static implicit operator int(IntParameter parameter) { return parameter.Value; }
	}

	[Serializable]
	public class FloatParameter : NamedParameter
	{
		[SerializeField]
		float value;
		public float Value { get { return (float)GetValue(value, typeof(float)); } set { this.value = value; SetValue(value); } }
		public static implicit operator float(FloatParameter parameter) { return parameter.Value; }
	}

	[Serializable]
	public class StringParameter : NamedParameter
	{
		[SerializeField]
		string value;
		public string Value { get { return (string)GetValue(value, typeof(string)); } set { this.value = value; SetValue(value); } }
		public static implicit operator string(StringParameter parameter) { return parameter.Value; }
	}

	[Serializable]
	public class ObjectParameter : NamedParameter
	{
		[SerializeField]
		Object value;
		public Object Value { get { return (Object)GetValue(value, typeof(Object)); } set { this.value = value; SetValue(value); } }
	}

	[Serializable]
	public class Vector3Parameter : NamedParameter
	{
		[SerializeField]
		Vector3 value;
		public Vector3 Value { get { return (Vector3)GetValue(value, typeof(Vector3)); } set { this.value = value; SetValue(value); } }
		public static implicit operator Vector3(Vector3Parameter parameter) { return parameter.Value; }
	}

	[Serializable]
	public class ColorParameter : NamedParameter
	{
		[SerializeField]
		Color value;
		public Color Value { get { return (Color)GetValue(value, typeof(Color)); } set { this.value = value; SetValue(value); } }
	}
}
