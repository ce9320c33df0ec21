/*
 * Sends the device push token to the server; the answer carries no extra data.
 */
using System.IO;

public class SRODeviceToken : StorageRequestOne {
    public string device_token;

    public SRODeviceToken(string deviceToken) {
        cmdID = (uint)RemoteBackend.Cline.CCODE._DEVICE_TOKEN;
        device_token = deviceToken;
    }

    public override void Simulate() {
        command = null;
    }
    
    public override void WriteCommandParam(MemoryStream dat) {
        Binary.MSWriteString(dat, device_token);
    }
}
