/// <summary>
/// Declares request kinds with Unknown as zero, plus login and storage answer callbacks.
/// </summary>
public enum RequestType
{
    Unknown = 0,
    Ask     = 1,
    Gift    = 2
}

public delegate void SRFBLoginDelegate();

public delegate void StorageRequestAnswer(StorageRequest request);
