/*
 * References an object placed in a scene through the scene's UID, resolving the SceneInfo again on
 * each access.
 */
using AssetBundles;
using UnityEngine;

[System.Serializable]
public class SceneObject: ReferenceInfo {
    [ReadOnlyReference]
	public string SceneUID = string.Empty;

    public SceneInfo Scene{get{ return Reference.GetAsset(SceneUID) as SceneInfo; }}
    
    public string LevelName { get { return Scene.SceneName; } }

	/// <summary>
	/// Copies the id and name from the given reference and, unless it is a prefab reference, the
	/// scene UID; returns true if any field changed.
	/// </summary>
	public virtual bool Copy(Reference copy, string sceneUID) {
		bool hasTouched = false;
		if(instanceUID != copy.InstanceUID) {
			hasTouched = true;
			instanceUID = copy.InstanceUID;
		}
		if(originalName != copy.name) {
			hasTouched = true;
			originalName = copy.name;
		}
		if(!copy.isPrefabReference && SceneUID != sceneUID) {
			hasTouched = true;
			SceneUID = sceneUID;
		}
		return hasTouched;
	}

    public override string Caption {
        get {
            // A missing asset, or one that is not a SceneInfo, shows as Detached.
            if(Scene == null) {
                return OriginalName + " (Detached)";
            }
            return OriginalName + " at " + Scene.location.OriginalName + "." + Scene.OriginalName;
        }
    }

}
