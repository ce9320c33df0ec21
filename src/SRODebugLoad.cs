/*
 * Debug request that asks the server to load the save with the given name; it reads nothing back.
 */
using System.IO;

public class SRODebugLoad : StorageRequestOne {
    public string name;
    
    public SRODebugLoad(string name) {
        cmdID = (uint)RemoteBackend.Cline.CCODE._DEBUG_LOAD;
        this.name = name;
    }

    public override void Simulate() {
        command = null;
    }
    
    public override void WriteCommandParam(MemoryStream dat) {
        Binary.MSWriteString(dat, name);
    }
}
