/*
 * Filters references down to one Unity asset type, and is registered under four "AS."-prefixed
 * labels. An instance either gets its type from the constructor or is built empty and then
 * configured by SetupByFilterName, which scans every loaded assembly for a type matching the
 * label. FilterName turns the type back into an "AS." label. Clone copies both the type and the
 * bundle flag.
 */
using UnityEngine;
using System.Linq;

[RegisterReferenceFilterLabel("AS.Texture")]
[RegisterReferenceFilterLabel("AS.GameObject")]
[RegisterReferenceFilterLabel("AS.AudioClip")]
[RegisterReferenceFilterLabel("AS.Sprite")]
public class AssetReferenceAttribute : ReferenceInfoFilter
{
    public System.Type assetType;
    // for common assets which load from different(common or location-specified) bundles, set to true (e.g. prefabs)
    public bool useLocationBundle;
    
    /// <summary>
    /// Leaves assetType null until SetupByFilterName sets it, and FilterName throws while it is
    /// null.
    /// </summary>
    public AssetReferenceAttribute()
    {
        configured = false;
    }
    
	public AssetReferenceAttribute(System.Type assetType, bool useLocationBundle = false)
    {
		this.assetType = assetType;
		this.useLocationBundle = useLocationBundle;
    }
    
    public override void SetupByFilterName(string name)
    {
        if (name.StartsWith("AS."))
        {
            // Strips the three-character "AS." prefix, so "AS.Sprite" leaves "Sprite".
            var nameWithoutPrefix = name.Substring(3);
            foreach (var t in System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
            {
                // The first type whose simple name matches wins, in assembly enumeration order. If
                // nothing matches, assetType keeps its previous value.
                if (("UnityEngine." + nameWithoutPrefix == t.Name) || (nameWithoutPrefix == t.Name))
                {
                    assetType = t;
                    break;
                }
            }
        }
        else
        {
            Debug.LogError("Can't setup AssetReferenceFilter by name '" + name + "'");
        }
    }

    public override System.Type ReferenceInfoType
    {
        get { return assetType; }
    }
    
    override public ReferenceInfoFilter Clone()
    {
        return new AssetReferenceAttribute(assetType, useLocationBundle);
    }
    
    public override string FilterName
    {
        get
        {
            // Type.ToString gives the full name, so UnityEngine.Texture becomes "AS.Texture",
            // matching a registered label.
            return "AS." + assetType.ToString().Replace("UnityEngine.", string.Empty);
        }
    }
}
