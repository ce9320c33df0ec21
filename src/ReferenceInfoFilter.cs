/*
 * Filters ReferenceInfo assets for pickers: each subclass names the asset type it accepts, the
 * base builds a Unity asset search string of the form "t:TypeName" with an optional " l:Label",
 * and Validate decides whether an asset fits the current scope. Filters are created directly or by
 * name through ReferenceFilterUtility, which then calls SetupByFilterName. SetupTarget lets the
 * inspected object reconfigure the filter once per target. Clone copies the shared settings
 * through PopulateClone, and subclasses add their own state.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public abstract class ReferenceInfoFilter : PropertyAttribute
{
	protected Object CurrentTarget;

	/// <summary>
	/// Leaves SearchPattern unset and configured false until SetupSearchPattern runs.
	/// </summary>
	public ReferenceInfoFilter()
	{
		configured = false;
	}

	///<summary>Configure filter on construction stage.</summary>
	///<param name="scope">Limits search type.</param>
	public ReferenceInfoFilter(ReferenceFilterScope scope)
	{
		// Calls the virtual ReferenceInfoType before the subclass constructor body runs, so
		// overrides must not depend on subclass fields.
		SetupSearchPattern(scope);
	}

	public virtual string SearchPattern { get; protected set;}
	public ReferenceFilterScope Scope { get; protected set; }

	public bool configured
	{
		get; protected set;
	}

	///<summary>Setups object target. Your subclasses must check inspected object class</summary> 
	public virtual void SetupByFilterName(string name)
	{
		
	}

    public virtual bool IsObjectLinkable(Object obj)
    {
        return false;
    }

    public virtual string LinkObject(Object obj)
	{
		Debug.LogWarning("Linking for " + obj + " not implementeded at " + this);
		return null;
	}

	/// <summary>
	/// For BonusFilter this gives Scope CurrentLocation and the pattern "t:BonusArtikulInfo".
	/// </summary>
	public virtual void SetupSearchPattern(ReferenceFilterScope customScope = ReferenceFilterScope.Any) 
	{
		configured = true;
		Scope = customScope;
		SearchPattern = "t:" + ReferenceInfoType.Name;

	}

	/// <summary>
	/// Repeated calls with the same target are ignored, so a configurator runs once per change of
	/// target.
	/// </summary>
	public virtual void SetupTarget(Object target)
	{
		if ( CurrentTarget == target)
		{
			return;
		}
		var configurator = target as IReferenceFilterConfigurator;
		if ( configurator != null)
			configurator.ConfigureReferenceFilter(this);
		CurrentTarget = target;
	}

	public abstract Type ReferenceInfoType
	{
		get;
	}

	/// <summary>
	/// A null info fails the type check. Location-bound assets pass under CurrentLocation scope
	/// when they have no location UID or match the current one; other scopes do not restrict them
	/// here.
	/// </summary>
	public virtual bool Validate(ReferenceInfo info)
	{
		if (!ReferenceInfoType.IsInstanceOfType(info))
			return false;
		var locationInfo = info as RefLocationInfo;
		if (locationInfo != null && Scope == ReferenceFilterScope.CurrentLocation)
		{
			if (String.IsNullOrEmpty(locationInfo.locationUID))
				return true;
			return locationInfo.locationUID == ScenePreferences.CurrentLocationUID;
		}
		return true;
	}

	public abstract string FilterName
	{
		get;
	}

	public abstract ReferenceInfoFilter Clone();

	/// <summary>
	/// Copies scope, pattern, configured and target only; subclass state must be copied by the
	/// caller.
	/// </summary>
	protected virtual void PopulateClone(ReferenceInfoFilter clone)
	{
		clone.configured = configured;
		clone.SearchPattern = SearchPattern;
		clone.Scope = Scope;
		clone.CurrentTarget = CurrentTarget;
	}

	/// <summary>
	/// new T() runs the subclass constructor, whose scope and pattern PopulateClone then overwrites
	/// with this filter's values.
	/// </summary>
	public T Clone<T>()
		where T : ReferenceInfoFilter, new()
	{
		var clone = new T ();
		PopulateClone (clone);
		return clone;
	}
}

[RegisterReferenceFilterLabel("GO.Reference")]
[RegisterReferenceFilterLabel("GO.Stateful")]
[RegisterReferenceFilterLabel("GO.Interactive")]
[RegisterReferenceFilterLabel("GO.CraftEngine")]
[RegisterReferenceFilterLabel("GO.CameraAnchor")]
[RegisterReferenceFilterLabel("GO.ScenePreferences")]
[RegisterReferenceFilterLabel("GO.Anchor")]
public class GameObjectFilter : ReferenceInfoFilter {

	/// <summary>
	/// Starts unconfigured with CurrentLocation scope and no search pattern; SetupByFilterName
	/// later sets only Label.
	/// </summary>
	public GameObjectFilter()
	{
		configured = false;
		Scope = ReferenceFilterScope.CurrentLocation;
	}

	public GameObjectFilter(ReferenceFilterScope scope, ReferenceLabel label)
	{
		SetupSearchPattern(scope, label);
	}

	public override Type ReferenceInfoType {
		get {
			return typeof(SceneObject);
		}
	}

	public ReferenceLabel Label {
		get;
		protected set;
	}

	/// <summary>
	/// Uses the enum member name, so Label Stateful gives "GO.Stateful", the same name the label
	/// mapping uses.
	/// </summary>
	public override string FilterName {
		get {
			return string.Format("GO.{0}", Label);
		}
	}

	public override void SetupByFilterName (string name)
	{
		Label = ReferenceFilterUtility.GetLabel(name);
	}

	/// <summary>
	/// The Reference label adds no label clause: Reference gives "t:SceneObject", while Stateful
	/// gives "t:SceneObject l:Stateful".
	/// </summary>
	public void SetupSearchPattern(ReferenceFilterScope scope, ReferenceLabel label) {
		SetupSearchPattern(scope);
		Label = label;
		if (Label != ReferenceLabel.Reference)
			SearchPattern += string.Format (" l:{0}", label);
	}

	/// <summary>
	/// Same as the base, but only IGameObjectFilterConfigurator targets may reconfigure it.
	/// </summary>
	public override void SetupTarget(Object target)
	{
		if (target == CurrentTarget)
			return;
		var configurator = target as IGameObjectFilterConfigurator;
		if (configurator != null)
			configurator.ConfigureReferenceFilter(this);
		CurrentTarget = target;
	}

	/// <summary>
	/// Once the base check passes, info is a SceneObject. Objects without a scene always pass;
	/// otherwise CurrentLocation compares the scene's location, CurrentScene compares the scene
	/// UID, and any other scope accepts.
	/// </summary>
	public override bool Validate(ReferenceInfo info)
	{
		if (!base.Validate(info))
			return false;

		var obj = info as SceneObject;
		if (obj.Scene == null)
			return true;
		if (Scope == ReferenceFilterScope.CurrentLocation)
		{
			return obj.Scene.locationUID == ScenePreferences.CurrentLocationUID;
		} else if (Scope == ReferenceFilterScope.CurrentScene)
		{
			return obj.SceneUID == ScenePreferences.CurrentSceneUID;
		}
		return true;
	}

	/// <summary>
	/// Label is subclass state, so it is copied after PopulateClone.
	/// </summary>
	public override ReferenceInfoFilter Clone()
	{
		var tgt = new GameObjectFilter();
		base.PopulateClone(tgt);
		tgt.Label = this.Label;
		return tgt;
	}
}

[RegisterReferenceFilterLabel("Bonus")]
public class BonusFilter : ReferenceInfoFilter
{
	public BonusFilter() : base(ReferenceFilterScope.CurrentLocation)
	{

	}

	public override Type ReferenceInfoType {
		get {
			return typeof(BonusArtikulInfo);
		}
	}
	public override string FilterName {
		get {
			return "Bonus";
		}
	}

	public override ReferenceInfoFilter Clone()
	{
		return this.Clone<BonusFilter>();
	}
}


[RegisterReferenceFilterLabel("CraftMachine")]
public class CraftMachineFilter : ReferenceInfoFilter
{
	public CraftMachineFilter() : base(ReferenceFilterScope.CurrentLocation)
	{

	}

	public override Type ReferenceInfoType {
		get {
			return typeof(CraftInfo);
		}
	}
	public override string FilterName {
		get {
			return "CraftMachine";
		}
	}

	public override ReferenceInfoFilter Clone()
	{
		return this.Clone<CraftMachineFilter>();
	}
}

[RegisterReferenceFilterLabel("Location")]
public class LocationFilter : ReferenceInfoFilter
{
	/// <summary>
	/// Any scope, so locations are never narrowed to the current one.
	/// </summary>
	public LocationFilter() : base(ReferenceFilterScope.Any)
	{

	}

	public override Type ReferenceInfoType {
		get {
			return typeof(LocationInfo);
		}
	}
	public override string FilterName {
		get {
			return "Location";
		}
	}

	public override ReferenceInfoFilter Clone()
	{
		return this.Clone<LocationFilter>();
	}
}

[RegisterReferenceFilterLabel("Scene")]
public class SceneFilter : ReferenceInfoFilter
{
	public SceneFilter() : base(ReferenceFilterScope.CurrentLocation)
	{

	}

	public override Type ReferenceInfoType {
		get {
			return typeof(SceneInfo);
		}
	}
	public override string FilterName {
		get {
			return "Scene";
		}
	}

	public override ReferenceInfoFilter Clone()
	{
		return this.Clone<SceneFilter>();
	}
}
