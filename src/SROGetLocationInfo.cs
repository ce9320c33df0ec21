/*
 * Requests the server state for one location, identified by its server id. The answer holds
 * bonuses and then a length-prefixed user state block, and the start scene defaults to the
 * location's own start scene.
 */
using System;
using System.IO;

public class SROGetLocationInfo : StorageRequestOne {
    public LocationInfo location;
    public byte [] userStateBlock;
    public SceneInfo startScene;

    public SROGetLocationInfo(LocationInfo location, SceneInfo startScene = null) : base() {
        cmdID = (uint)RemoteBackend.Cline.CCODE._LOCATIONINFO;

        this.location = location;
        // Unity's object test treats both a null and a destroyed SceneInfo as false, and both fall
        // back to the location's start scene.
        if (startScene)
        {
            this.startScene = startScene;
        } else
        {
            this.startScene = location.startScene;
        }
    }

    public override void Simulate() {
        command = null;
    }
    
    public override void WriteCommandParam(MemoryStream dat) {
        Binary.MSWriteUInt32(dat, Model.ServerID(location.InstanceUID));
    }

    public override void ParseOkAnswer(ref int i) {
        remoteBackend.CmdReadBonuses(command.answer, ref i);
        int blockSize = (int)Binary.ReadUInt32(command.answer, ref i);
        // The copy keeps the 4-byte length prefix by starting 4 bytes back, so a block size of 100
        // gives a 104-byte array.
        userStateBlock = new byte[blockSize + 4];
        System.Buffer.BlockCopy(command.answer, i - 4, userStateBlock, 0, userStateBlock.Length);
        base.ParseOkAnswer(ref i);
    }
}
