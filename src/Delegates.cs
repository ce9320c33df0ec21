/// <summary>
/// Declares two parameterless void callbacks, one for singleton destruction and one for storage
/// readiness.
/// </summary>
public delegate void EventDestroySingleton();
public delegate void EventStorageReady();
