/*
 * Asks the server for another user's experience and money by social id through the "social"
 * command. The answer is a status string (longer than 2 characters means failure) followed by two
 * 32-bit values, read in that order and cast to int.
 */
using System;
using System.IO;

public class SRGetUserInfo : StorageRequest {

    public SocialInfo socialInfo;

    public SRGetUserInfo(string socialID) {
        socialInfo = new SocialInfo();
        socialInfo.id = socialID;
        command = new CommandInfo("social");
    }

    public override void Simulate() {
        // Offline both values are fixed at 1.
        socialInfo.exp = 1;
        socialInfo.money = 1;
    }

    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);

        //Если длина ответа больше - это ошибка
        if (res.Length > 2) {
            Fail();
            return;
        }

        socialInfo.exp = (int)Binary.ReadUInt32(command.answer, ref i);
        socialInfo.money = (int)Binary.ReadUInt32(command.answer, ref i);

        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        Binary.MSWriteUInt32(dat, (uint)RemoteBackend.Cline.CCODE._SOCIAL_INFO_RATE);
        Binary.MSWriteString(dat, RemoteBackend.externId);
        Binary.MSWriteString(dat, socialInfo.id);
        command.data = new byte[dat.Length];
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
