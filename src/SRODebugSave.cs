/*
 * Debug request that copies a server save from one name to another.
 */
using System.IO;

public class SRODebugSave : StorageRequestOne {
    public string nameFrom;
    public string nameTo;
    
    public SRODebugSave(string name_from, string name_to) {
        cmdID = (uint)RemoteBackend.Cline.CCODE._DEBUG_SAVE;

        nameFrom = name_from;
        nameTo = name_to;
    }

    public override void Simulate() {
        command = null;
    }
    
    public override void WriteCommandParam(MemoryStream dat) {
        // The target name is written first, the reverse of the constructor's order.
        Binary.MSWriteString(dat, nameTo);
        Binary.MSWriteString(dat, nameFrom);
    }
}
