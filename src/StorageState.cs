/// <summary>
/// Lists storage states with OK as zero, up to PROJECT_CLOSED at 5.
/// </summary>
public enum StorageState
{
    OK = 0,
    WAIT = 1,
    DISCONNECT = 2,
    WRONG_VERSION = 3,
    OFFLINE = 4,
    PROJECT_CLOSED = 5,
}
