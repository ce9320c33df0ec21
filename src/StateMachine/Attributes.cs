using System;
using System.Collections.Generic;
using System.Linq;

namespace StateMachine
{
	/// <summary>
	/// Menu data of an action or condition; an empty category hides it from the menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class InfoAttribute : Attribute
	{
		public string category;
		public string description;
		public string url;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public string text;
		public TooltipAttribute(string text) { this.text = text; }
	}

	/// <summary>
	/// Owner: an empty parameter means the owner of the running machine (its uid or its GameObject).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class RequiredFieldAttribute : Attribute
	{
		public DefaultReference requiredType { get; set; }
		public bool editableDefault { get; set; }
		public bool editableValue { get; set; }

		public RequiredFieldAttribute(DefaultReference requiredType = DefaultReference.Required, bool editableDefault = true, bool editableValue = true)
		{
			this.requiredType = requiredType;
			this.editableDefault = editableDefault;
			this.editableValue = editableValue;
		}
	}

	/// <summary>
	/// The editor shows the named fields while the enum field equals value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class CompoundAttribute : Attribute
	{
		public object value;
		public string[] fields;
		public CompoundAttribute(object value, params string[] fields) { this.value = value; this.fields = fields; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class ObjectTypeAttribute : Attribute
	{
		public Type type;
		public ObjectTypeAttribute(Type type) { this.type = type; }
	}

	/// <summary>
	/// Value of a parameter field that a graph leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DefaultValueAttribute : Attribute
	{
		public object value;
		public DefaultValueAttribute(object value) { this.value = value; }
	}

	public static class CustomAttributeUtility
	{
		public static IEnumerable<Attribute> GetCustomAttributes(Type type)
		{
			return type.GetCustomAttributes(true).Cast<Attribute>();
		}
	}
}
