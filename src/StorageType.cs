/// <summary>
/// Lists storage types: Local 0, Remote 1, File 2.
/// </summary>
public enum StorageType 
{
    Local = 0,
    Remote = 1,
    File = 2,
}
