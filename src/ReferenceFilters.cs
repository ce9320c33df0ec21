/*
 * Defines six ReferenceInfoFilter subclasses. Each is tagged with a label attribute and pairs a
 * filter name with the reference info type it targets and with a scope passed to the base
 * constructor. Only the scene filter passes Any; the other five pass CurrentLocation. Each Clone
 * hands its own concrete type to the generic Clone helper.
 */
using System;
using System.Linq.Expressions;

[RegisterReferenceFilterLabel("AnyScene")]
public class AnySceneFilter : ReferenceInfoFilter
{
	/// <summary>
	/// This is the only filter here that passes ReferenceFilterScope.Any to the base.
	/// </summary>
	public AnySceneFilter()
		: base (ReferenceFilterScope.Any) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(SceneInfo); } }
	/// <summary>
	/// FilterName repeats the attribute label, so if one is renamed without the other, they
	/// disagree.
	/// </summary>
	public override string FilterName { get { return "AnyScene"; } }

	/// <summary>
	/// The type argument names this class, so the helper is asked for an AnySceneFilter.
	/// </summary>
	public override ReferenceInfoFilter Clone() { return this.Clone<AnySceneFilter>(); }
}

[RegisterReferenceFilterLabel("Item")]
public class ItemFilter : ReferenceInfoFilter
{
	public ItemFilter()
		: base (ReferenceFilterScope.CurrentLocation) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(GameItem); } }
	public override string FilterName { get { return "Item"; } }

	public override ReferenceInfoFilter Clone() { return this.Clone<ItemFilter>(); }
}

[RegisterReferenceFilterLabel("Box")]
public class BoxFilter : ReferenceInfoFilter
{
	public BoxFilter()
		: base (ReferenceFilterScope.CurrentLocation) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(BoxArtikulInfo); } }
	public override string FilterName { get { return "Box"; } }

	public override ReferenceInfoFilter Clone() { return this.Clone<BoxFilter>(); }
}

[RegisterReferenceFilterLabel("Decor")]
public class DecorFilter : ReferenceInfoFilter
{
	public DecorFilter()
		: base (ReferenceFilterScope.CurrentLocation) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(DecorArtikulInfo); } }
	public override string FilterName { get { return "Decor"; } }

	public override ReferenceInfoFilter Clone() { return this.Clone<DecorFilter>(); }
}

[RegisterReferenceFilterLabel("Quest")]
public class QuestFilter : ReferenceInfoFilter
{
	public QuestFilter()
		: base (ReferenceFilterScope.CurrentLocation) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(Quest); } }
	public override string FilterName { get { return "Quest"; } }

	public override ReferenceInfoFilter Clone() { return this.Clone<QuestFilter>(); }
}

[RegisterReferenceFilterLabel("Parameter")]
public class ParameterFilter : ReferenceInfoFilter
{
	public ParameterFilter()
		: base (ReferenceFilterScope.CurrentLocation) {}
	
	public override System.Type ReferenceInfoType { get { return typeof(GlobalParameter); } }
	public override string FilterName { get { return "Parameter"; } }

	public override ReferenceInfoFilter Clone() { return this.Clone<ParameterFilter>(); }
}

/// <summary>
/// Because Inherited is false, a subclass of a labelled filter carries no label unless it declares
/// one. AllowMultiple lets one class register several labels.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
public class RegisterReferenceFilterLabelAttribute : Attribute
{
	/// <summary>
	/// The setter is private, so the label is fixed by the constructor argument.
	/// </summary>
	public string label { get; private set; }
	public RegisterReferenceFilterLabelAttribute(string label)
	{
		this.label = label;
	}
}
