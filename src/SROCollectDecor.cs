/*
 * Collects a decor box by its article id. The answer holds the next collection time and a bonus,
 * and the new time is stored in Storage before the base class finishes parsing.
 */
using System.IO;
using UnityEngine;

public class SROCollectDecor : StorageRequestOne {
    public uint boxArtikulId;
    public GameObject trg;
    public uint nextCollectionTime;
    public Bonus bonus;
    
    public SROCollectDecor(uint boxArtikulId, GameObject trg) {
        cmdID = (uint)RemoteBackend.Cline.CCODE._LILOBUS_BOX;
        this.boxArtikulId = boxArtikulId;
        this.trg = trg;
    }
    
    public override void Simulate() {
        command = null;
    }
    
    public override void WriteCommandParam(MemoryStream dat) {
        Binary.MSWriteUInt32(dat, boxArtikulId);
    }
    
    public override void ParseOkAnswer(ref int i) {
        nextCollectionTime = Binary.ReadUInt32(command.answer, ref i);
        bonus = new Bonus(command.answer, ref i);

        Storage.UpdateLilobusBox(boxArtikulId, nextCollectionTime);

        base.ParseOkAnswer(ref i);
    }
}
