/*
 * Accepts a gift request from another user through the "social" command. The server answer carries
 * only a status, so on success the item and count are taken from the local RequestInfo, and
 * Simulate does the same without a server.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class SRGetRequestedItem : StorageRequest {
    public RequestInfo info;
    public List<CountedItem> items = new List<CountedItem>();

    public SRGetRequestedItem(RequestInfo request) {
        info = request;
        command = new CommandInfo("social");
    }

    public override void Simulate() {
        items.Add(CountedItem.CreateInstance(info.itemID, info.itemCount));
    }

    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);
        
        //Если длина ответа больше - это ошибка
        if (res.Length > 2) {
            Fail();
            return;
        }

        items.Add(CountedItem.CreateInstance(info.itemID, info.itemCount));

        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        Binary.MSWriteUInt32(dat, (uint)RemoteBackend.Cline.CCODE._REQUEST_ACCEPT);
        Binary.MSWriteString(dat, RemoteBackend.externId);
        Binary.MSWriteString(dat, info.fromID);

        // Energy is sent as flag 1 with no id; any other item is sent as flag 0 followed by its
        // server id.
        if(info.itemID == Model.ENERGY_UID) {
            dat.WriteByte(1);
        } else {
            dat.WriteByte(0);
            Binary.MSWriteUInt32(dat, Model.ServerID(info.itemID));
        }
        command.data = new byte[dat.Length];
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
