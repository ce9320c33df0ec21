/*
 * Binds the current account to a social id through the "social" command. The main byte chooses
 * between the local profile (0) and the server profile (1). A successful answer sets the social
 * login in Storage.
 */
using System;
using System.IO;

public class SRRebind : StorageRequest {

    public string socialID;

    public byte main;

    /// <summary>
    /// True when main is 0, the inverse of the flag sent to the server.
    /// </summary>
    public bool local {
        get { return main == 0; }
    }


    public SRRebind(string id, bool local) {
        socialID = id;
        main = (byte)(local ? 0 : 1);
        command = new CommandInfo("social");
    }

    public override void Simulate() {
    }

    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);

		//Если длина ответа больше - это ошибка
		if (res.Length > 2) {
			Fail();
			return;
		}

        //логгинимся
        Storage.socialBindLogin = socialID;
        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        Binary.MSWriteUInt32(dat, (uint)RemoteBackend.Cline.CCODE._SOCIAL_BIND);
        Binary.MSWriteString(dat, RemoteBackend.externId);
        Binary.MSWriteString(dat, socialID);
        dat.WriteByte(main); // 0 - local, 1 - server
        command.data = new byte[dat.Length];
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
