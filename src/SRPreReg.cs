/*
 * Pre-registration request that sends the external id and checks the server's reply. A status
 * longer than 2 characters fails with that text in error.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class SRPreReg : StorageRequest {
    public bool wrongVersion;
    public bool firstRegistration;
	public string error;
    public string version = "unknown";
    public List<ABTestInfo> active_ab_test = new List<ABTestInfo>();

    public SRPreReg() {
        command = new CommandInfo("pre_reg");
    }

    public override void ParseData() {
        int i = 0;
		string res = Binary.ReadString(command.answer, ref i);

		//Если длина ответа больше - это ошибка
		if (res.Length > 2) {
			error = res;
			Fail();
			return;
		}
		
        //Читаем версию клиента
        version = Binary.ReadString(command.answer, ref i);
        // A protocol version that differs from the client's sets wrongVersion and fails before the
        // A/B tests are read.
        if (version != Model.SC_CLIENT_APP_VERSION) {
            wrongVersion = true;
            Logging.Error("wrong version protocol");
            Fail();
            return;
        }

        // A 16-bit count of active A/B tests follows, each read by ABTestInfo in turn, and then
        // one byte where any nonzero value means this is the first registration.
        int ab_test_count = Binary.ReadUInt16(command.answer, ref i);

        for (int ti = 0; ti < ab_test_count; ti++) {
            ABTestInfo ab_test = new ABTestInfo();
            ab_test.Read(command.answer, ref i);
            active_ab_test.Add(ab_test);
        }

        firstRegistration = Binary.ReadUInt8(command.answer, ref i) != 0;
        Finish();
    }

    public override void PrepareCommandData(RemoteBackend rbackend) {
        MemoryStream dat = new MemoryStream();
        Binary.MSWriteString(dat, RemoteBackend.externId);
        command.data = new byte[dat.Length];
        System.Buffer.BlockCopy(dat.GetBuffer(), 0, command.data, 0, command.data.Length);
    }
}
