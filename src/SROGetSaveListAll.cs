/*
 * Same reading as the plain save list, but under the command for all saves: a 16-bit count
 * followed by strings.
 */
using System.Collections.Generic;

public class SROGetSaveListAll : StorageRequestOne {
    public List<string> saves;
    
    public SROGetSaveListAll() {
        cmdID = (uint)RemoteBackend.Cline.CCODE._GET_SAVE_LIST_ALL;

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
