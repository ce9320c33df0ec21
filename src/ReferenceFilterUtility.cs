/*
 * Maps ReferenceLabel values to filter names and back, and discovers ReferenceInfoFilter
 * subclasses by reflection through their RegisterReferenceFilterLabel attributes. The mapped names
 * match those attributes, so GetLabelName output can be passed to CreateFilterByName. Both
 * reflection methods scan every type of every loaded assembly on each call.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class ReferenceFilterUtility
{
	/// <summary>
	/// Keyed by the label's int value; GetLabel searches the values linearly, so each name must
	/// appear only once.
	/// </summary>
	private static Hashtable migrationMapping;

	static ReferenceFilterUtility()
	{
		migrationMapping = new Hashtable();
		migrationMapping.Add((int)ReferenceLabel.Reference, "GO.Reference");
		migrationMapping.Add((int)ReferenceLabel.Stateful, "GO.Stateful");
		migrationMapping.Add((int)ReferenceLabel.Interactive, "GO.Interactive");
		migrationMapping.Add((int)ReferenceLabel.Anchor, "GO.Anchor");
		migrationMapping.Add((int)ReferenceLabel.CraftEngine, "GO.CraftEngine");
		migrationMapping.Add((int)ReferenceLabel.CameraAnchor, "GO.CameraAnchor");
        migrationMapping.Add((int)ReferenceLabel.ScenePreferences, "GO.ScenePreferences");

		migrationMapping.Add((int)ReferenceLabel.Bonus, "Bonus");
		migrationMapping.Add((int)ReferenceLabel.CraftMachine, "CraftMachine");
		migrationMapping.Add((int)ReferenceLabel.Location, "Location");
		migrationMapping.Add((int)ReferenceLabel.Scene, "Scene");
		migrationMapping.Add((int)ReferenceLabel.Item, "Item");
		migrationMapping.Add((int)ReferenceLabel.Quest, "Quest");
		migrationMapping.Add((int)ReferenceLabel.Parameter, "Parameter");
	}

	public static string[] GetAllReferenceFilterNames()
	{
		var targetType = typeof(ReferenceInfoFilter);
		var res = new List<string>();

		foreach (var cl in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
		{
			// IsSubclassOf excludes ReferenceInfoFilter itself but includes indirect subclasses;
			// attributes are read without inheritance, so a class only contributes the labels it
			// declares itself.
			if (cl.IsSubclassOf(targetType))
			{
				foreach (var attr in cl.GetCustomAttributes(false))
				{
					var attrName = attr as RegisterReferenceFilterLabelAttribute;
					if (attrName != null)
						res.Add(attrName.label);
				}
			}
		}
		return res.ToArray();
	}

    ///<summary>Create correct implementation of ReferenceInfo filter, looking for suitable ReferenceInfo class.
	///This method is extremely slow, but will be used only in editor time
	///to create most filters, and runtime to create special names list.
	///<param name="name">Name corresponding filter class. Filternames can be found via GetAllReferenceFilterNames() </param>
	///</summary>
	public static ReferenceInfoFilter CreateFilterByName(string name)
	{
		var targetType = typeof(ReferenceInfoFilter);

		// The first class carrying the requested label wins. For "GO.Stateful" a GameObjectFilter
		// is built with its default constructor, then SetupByFilterName sets Label to Stateful
		// while its search pattern stays unset.
		foreach (var cl in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
		{
			if (cl.IsSubclassOf(targetType))
			{
				foreach (var attr in cl.GetCustomAttributes(false))
				{
					var attrName = attr as RegisterReferenceFilterLabelAttribute;
					if (attrName != null)
					{
						var filterName = attrName.label;
						if (name == filterName)
						{
							var impl =  Activator.CreateInstance(cl) as ReferenceInfoFilter;
							impl.SetupByFilterName(name);
							return impl;
						}
					}
				}
			}
		}
		Debug.LogWarning("Unable find ReferenceInfoFilter class for label " + name);
		return null;
	}

	/// <summary>
	/// Labels without an entry fall back to "GO.Reference", just as GetLabel maps unknown names
	/// back to ReferenceLabel.Reference.
	/// </summary>
	public static string GetLabelName(ReferenceLabel label)
	{
		var key = (int)label;
		if (!migrationMapping.ContainsKey(key))
			return "GO.Reference";
		return migrationMapping[key].ToString();
	}

	public static ReferenceLabel GetLabel(string name)
	{
		foreach (DictionaryEntry item in migrationMapping)
		{
			if (item.Value.ToString() == name)
				return (ReferenceLabel)(int)item.Key;
		}
		return ReferenceLabel.Reference;
	}
}
