/*
 * Gives a scene GameObject a persistent UID and maintains two static UID-keyed caches of weak
 * references: one for ReferenceInfo assets loaded from the model database, one for registered
 * GameObjects. Setting InstanceUID, or Awake with a non-empty UID, registers the object so that
 * GetObject and ReferenceInfo.targetObject can find it. Weak references let unloaded assets and
 * objects be collected, and a dead entry is treated as a cache miss.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using AssetBundles;

[AddComponentMenu("")]
public class Reference : ReferenceHolder, IReference
{
    [SerializeField]
    [ReadOnlyReference]
    private string instanceUID = string.Empty;

    public override string InstanceUID
    {
        get { return instanceUID; }
        // Each assignment registers under the new UID; the entry under any earlier UID stays until
        // something overwrites it.
        set
        {
            instanceUID = value;
            RegisterObject(this);
        }
    }

    public override string PersistentProperty
    {
        get { return "instanceUID"; }
    }

    public void Awake()
    {
        if(!string.IsNullOrEmpty(instanceUID))
        {
            RegisterObject(this);
        }
    }

    public string OriginalName
    {
        get { return this.name; }
    }

    #region - Refs cache  -

    private ReferenceInfo _info = null;

    /// <summary>
    /// Loaded once per component and cached; a null result is not cached, so a missing asset is
    /// looked up again on each access.
    /// </summary>
    public ReferenceInfo Info
    {
        get
        {
            if (_info != null)
                return _info;

            _info = AssetBundleManager.LoadFromModelDatabase<ReferenceInfo>(InstanceUID);
            return _info;
        }
    }

    static Dictionary<string, System.WeakReference> assets = new Dictionary<string, System.WeakReference>();

    public static void LogAssetsInMemory()
    {
        int count = 0;
        var keys = new List<string>();
        foreach (var wr in assets.Values)
        {
            if(wr.IsAlive && wr.Target as ReferenceInfo != null)
            {
                keys.Add((wr.Target as ReferenceInfo).OriginalName);
                count += 1;
            }
        }
        Debug.Log("Loaded references: " + count + "\n   " + string.Join("\n   ", keys.ToArray()));
    }

    /// <summary>
    /// Returns null for a null or empty UID. A live cache entry is used only if Unity still
    /// considers the asset valid through its implicit bool check; otherwise the asset is reloaded
    /// and re-cached when found.
    /// </summary>
    public static TRef GetAsset<TRef>(string uid) where TRef : ReferenceInfo
    {
        if (string.IsNullOrEmpty(uid))
            return null;

        System.WeakReference weak;
        TRef info;
        if (assets.TryGetValue(uid, out weak) && weak.IsAlive)
        {
            info = weak.Target as TRef;
            if (info)
            {
                return info;
            }
        }

        info = AssetBundleManager.LoadFromModelDatabase<TRef>(uid);
        if (info != null)
            assets[uid] = new System.WeakReference(info);

        return info;
    }

    /// <summary>
    /// Walks the whole asset database directly, neither using nor filling the weak cache.
    /// </summary>
    public static IEnumerable<T> GetAllAssets<T>() where T : ReferenceInfo
    {
        var database = AssetBundleManager.AssetFactory.database;
        foreach (var assetInfo in database.Values)
        {
            var info = assetInfo as T;
            if (info != null)
            {
                yield return info;
            }
        }
    }

    public static ReferenceInfo GetAsset(string uid)
    {
        return GetAsset<ReferenceInfo>(uid);
    }

    /// <summary>
    /// Replacing the dictionary only forgets cached entries; the assets themselves are not
    /// unloaded.
    /// </summary>
    public static void ClearAssetsCache()
    {
        assets = new Dictionary<string, System.WeakReference>();
    }
    #endregion

    #region - Object cache -

    static Dictionary<string, System.WeakReference> objects = new Dictionary<string, System.WeakReference>();

    public static void LogObjectsInMemmory()
    {
        var keys = new List<string>();
        int count = 0;
        foreach (var wr in objects.Values)
        {
            if (wr.IsAlive && wr.Target as GameObject != null)
            { 
                keys.Add((wr.Target as GameObject).name);
                count += 1;
            }
        }
        Debug.Log("Loaded references: " + count + "\n   " + string.Join("\n   ", keys.ToArray()));
    }

    /// <summary>
    /// IsAlive only tracks garbage collection, so a destroyed GameObject that is not yet collected
    /// can still be returned; Unity's overloaded == null reports such an object as null.
    /// </summary>
    public static GameObject GetObject(string uid)
    {
        if (string.IsNullOrEmpty(uid))
            return null;

        if (objects.ContainsKey(uid) && objects[uid].IsAlive)
            return objects[uid].Target as GameObject;

        return null;
    }

    public static T GetObject<T>(string uid) where T : Component
    {
        GameObject obj = GetObject(uid);
        if (obj == null)
            return null;

        return obj.GetComponent<T>();
    }

    public static void RegisterObject(Reference obj)
    {
        RegisterObject(obj.InstanceUID, obj.gameObject);
    }

    /// <summary>
    /// Overwrites any earlier entry, so when two objects share a UID the one registered last wins.
    /// </summary>
    public static void RegisterObject(string uid, GameObject go)
    {
        var weak = new System.WeakReference(go);
        objects[uid] = weak;
    }
    #endregion

    ///<inheritdoc />
    string IReference.name
    {
        get { return name; }
    }
}
