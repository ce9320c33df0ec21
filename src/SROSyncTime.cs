/// <summary>
/// Reads the server time as one 32-bit value from the answer.
/// </summary>
public class SROSyncTime : StorageRequestOne {
    public uint serverTime;
    
    public SROSyncTime() {
        cmdID = (uint)RemoteBackend.Cline.CCODE._SYNC_TIME;
    }

    public override void Simulate() {
        command = null;
    }

    public override void ParseOkAnswer(ref int i) {
        serverTime = Binary.ReadUInt32(command.answer, ref i);
        
        base.ParseOkAnswer(ref i);
    }
}
