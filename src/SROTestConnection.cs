/*
 * Checks the connection with the sync time command and reads more of the answer than SROSyncTime:
 * time, a force-reload flag, the server version and a settings string.
 */
using UnityEngine;
using System;

public class SROTestConnection : StorageRequestOne {
    public uint serverTime;
    public int forceReload;
    public string error = String.Empty;
    public string version = String.Empty;
    public string settings = String.Empty;
    
    public SROTestConnection() {
        cmdID = (uint)RemoteBackend.Cline.CCODE._SYNC_TIME;
        failOnErrors = true;
    }

    public override void ParseData() {
        int i = 0;
        // The leading status string is kept in error before the base parse runs.
        error = Binary.ReadString(command.answer, ref i);

        base.ParseData();
    }

    public override void ParseOkAnswer(ref int i) {
        serverTime = Binary.ReadUInt32(command.answer, ref i);
        forceReload = Binary.ReadUInt8(command.answer, ref i);

        version = Binary.ReadString(command.answer, ref i); 
        settings = Binary.ReadString(command.answer, ref i);
        // The settings are stored in settings.json; a write failure is only logged, and parsing
        // continues.
        try {
            Binary.FileWrite("settings.json", settings);
        } catch {
            Debug.LogWarning("Can't save settings");
        }

        base.ParseOkAnswer(ref i);
    }

    public override void Simulate() {
        command = null;
    }
}
