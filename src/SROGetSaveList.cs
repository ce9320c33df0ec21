/*
 * Fetches the save names from the server: a 16-bit count followed by that many strings.
 */
using System.Collections.Generic;

public class SROGetSaveList : StorageRequestOne {
    public List<string> saves;
    
    public SROGetSaveList() {
        cmdID = (uint)RemoteBackend.Cline.CCODE._GET_SAVE_LIST;

        saves = new List<string>();
    }

    public override void Simulate() {
        command = null;
    }

    public override void ParseOkAnswer(ref int i) {
        int count = Binary.ReadUInt16(command.answer, ref i);
        while(count > 0) {
            saves.Add(Binary.ReadString(command.answer, ref i));
            count--;
        }
        base.ParseOkAnswer(ref i);
    }
}
