/*
 * Reports how many invites were sent and receives a bonus for them through the "social" command. A
 * status string longer than 2 characters means failure; otherwise a Bonus follows and its items
 * become the result.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class SRGetInviteBonus : StorageRequest {
    public string sends;
    public List<CountedItem> bonus;

    public SRGetInviteBonus(string sends) {
        this.sends = sends;
        command = new CommandInfo("social");
    }

    public override void Simulate() {
        bonus = new List<CountedItem>();
    }

    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);
        
        //Если длина ответа больше - это ошибка
        if (res.Length > 2) {
            Fail();
            return;
        }
        Bonus b = new Bonus(command.answer, ref i);
        bonus = b.items;

        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        Binary.MSWriteUInt32(dat, (uint)RemoteBackend.Cline.CCODE._INVITE_LIST);
        Binary.MSWriteString(dat, RemoteBackend.externId);
        // Only the count of ids is sent, not the ids themselves. Empty entries are dropped, so
        // "a,,b" counts 2, and the byte cast keeps only the low 8 bits, so 256 ids would be sent
        // as 0.
        String [] sidList = sends.Split(new [] { "," }, StringSplitOptions.RemoveEmptyEntries);
        // количество отправленных приглашений
        dat.WriteByte((byte)sidList.Length);
        command.data = new byte[dat.Length];
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
