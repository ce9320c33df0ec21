/*
 * Collects a grind item by id. The answer holds the next collection time and a bonus, which stay
 * on the request for the caller; Storage is not updated here.
 */
using System.IO;

using UnityEngine;


public class SROCollectGrind : StorageRequestOne
{
    public uint grindItemId;
    public uint nextCollectionTime;
    public Bonus bonus;

    public SROCollectGrind(uint grindItemId) {
        cmdID = (uint)RemoteBackend.Cline.CCODE._GRIND_ITEM;
        this.grindItemId = grindItemId;
    }

    public override void Simulate() {
        command = null;
    }

    public override void WriteCommandParam(MemoryStream dat) {
        Binary.MSWriteUInt32(dat, grindItemId);
    }

    public override void ParseOkAnswer(ref int i) {
        nextCollectionTime = Binary.ReadUInt32(command.answer, ref i);
        bonus = new Bonus(command.answer, ref i);
        base.ParseOkAnswer(ref i);
    }
}
