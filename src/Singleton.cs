/*
 * Gives each MonoBehaviour subclass one lazily created instance that survives scene loads. Reading
 * instance outside play mode throws. Otherwise it returns the stored object's component, or it
 * creates a bare GameObject for types marked DoNotRequirePrefab, or else it clones the first
 * GameObject field on GamePreferences that carries the component. The new object's Awake registers
 * it, subscribes to Game.OnDestroySingleton and marks it DontDestroyOnLoad; any later copy
 * destroys itself.
 */
using UnityEngine;
using System;

public class Singleton : MonoBehaviour {}

public abstract class Singleton<TChild> : Singleton
	where TChild : Singleton<TChild>
{
	/// <summary>
	/// Static fields exist once per closed generic type, so each TChild has its own _instance.
	/// </summary>
	protected static GameObject _instance;
	protected Singleton() {}

	public static TChild instance
	{
		get
		{
			if (!Application.isPlaying)
				throw new Exception("Do not call Singleton.instance from editor mode!");
			return _instance != null 
				? _instance.GetComponent<TChild>()
					: Singleton<TChild>.GetOrCreateInstance();
		}
	}


	public static void InstantiateSingleton(Transform transform = null)
	{
		if (_instance == null)
			Singleton<TChild>.GetOrCreateInstance(transform);
	}

	public static bool HasInstance { get { return _instance != null; } }
	
	private static TChild GetOrCreateInstance(Transform transform = null)
	{
		Debug.Log("Created instance of type " + typeof(TChild));
		foreach (var attr in typeof(TChild).GetCustomAttributes(false))
		{
			if (attr is DoNotRequirePrefabAttribute)
			{
				var prefab = new GameObject(typeof(TChild).Name);
				prefab.AddComponent<TChild>();
				// AddComponent runs Awake at once, which sets _instance, so this reads the new
				// object.
				return _instance.GetComponent<TChild>();
			}
		}
		var prefabToClone = GetPrefab();
		if (prefabToClone == null)
		{
			// A missing prefab yields null from instance, so callers must cope with null.
			Debug.LogError("Unable instantiate "+typeof(TChild)+": no configured prefab found at GamePreferences");
			return null;
		}
		if (transform == null)
			UnityEngine.Object.Instantiate(prefabToClone);
		else
			UnityEngine.Object.Instantiate(prefabToClone, transform.position, transform.rotation);
            
                
		// Instantiate runs the clone's Awake during the call, and that Awake fills _instance
		// before this line reads it.
		return _instance.GetComponent<TChild>();
	}

	private static GameObject GetPrefab() {
		var config = GamePreferences.instance;
		if (GamePreferences.instance == null)
			return null;
		// Fields of other types and null fields are skipped; the first GameObject that has a
		// TChild component is returned.
		foreach(var field in config.GetType().GetFields())
		{
			if (field.FieldType != typeof(GameObject))
				continue;
			var go = field.GetValue(config) as GameObject;
			if (go == null)
				continue;
			if (go.GetComponent<TChild>() != null)
				return go;
		}
		return null;
	}


	void Awake ()
	{
		if (_instance == null)
		{
			_instance = gameObject;
			Game.OnDestroySingleton += DestroySingleton;
			DontDestroyOnLoad(gameObject);
			Init ();
		}
		else if (_instance != gameObject)
		{
			// Any later copy, such as another scene's instance of the prefab, destroys itself so
			// the first stays registered.
			Destroy(gameObject);
		}
	}
	protected virtual void Init() {}

	public virtual void DestroySingleton()
	{
		Debug.Log("Destroy instance of type " + typeof(TChild));
		// Unsubscribing first keeps the event from calling this object again after it is
		// destroyed.
		Game.OnDestroySingleton -= DestroySingleton;
		// _instance is cleared only when it points at this object, so destroying a duplicate
		// leaves the registered one in place.
		if (_instance == gameObject)
			_instance = null;
		Destroy(gameObject);
	}
 
}
