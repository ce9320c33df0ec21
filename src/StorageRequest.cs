/*
 * Base request objects run by the storage backend. StorageRequest.Run decides the outcome from the
 * attached command's answer, and Finish or Fail set success and call onDone. StorageRequestOne
 * adds a binary command: PrepareCommandData serialises the id, the external id and the parameters,
 * and ParseData checks a leading status string before calling ParseOkAnswer.
 */
using System.IO;

public class StorageRequest {
  //Completed event
  public StorageRequestAnswer onDone;
  //Request result
  public bool success;

  public bool failOnErrors = false;
  //Input/Output data
  public CommandInfo command;
  /// <summary>
  /// Create request
  /// </summary>
  public StorageRequest()
  {
  }

  public StorageRequest(CommandInfo cmd)
  {
    command = cmd;
  }

  /// <summary>
  /// Run custom request
  /// </summary>
  public virtual void Run()
  {
    if (command!= null) {
      if (command.answerError != null || command.answer == null) {
        Fail();
      } else {
        try {
          ParseData();
        } catch (System.Exception e) {
          UnityEngine.Debug.LogException(e);
          Logging.Error("command parse fail: "+e.Message);
          // Fails only if nothing has finished yet; an exception thrown after Finish has set
          // success leaves that result alone.
          if (!success) Fail();
        }
      }
    } else {
      // Without a command the request succeeds at once.
      Finish();
    }
  }
  public virtual void ParseData()
  {
    Finish();
  }
  public virtual void Finish()
  {
    success = true;
    if (onDone != null) {
      onDone(this);
    }
  }
  public virtual void Fail()
  {
    success = false;
    if (onDone != null) {
      onDone(this);
    }
  }
  public virtual void Simulate()
  {
  }
  public virtual void PrepareCommandData(RemoteBackend rbackend)
  {
  }
  public override string ToString()
  {
    if (command != null) {
      return " command = "+command.ToString();
    }
    return " command = null ";
  }
}

public class StorageRequestOne : StorageRequest {
  public uint cmdID;
  public StorageRequestOne()
  {
    command = new CommandInfo("single_cmd", null);
  }
  public override void ParseData()
  {
    int si = 0;
    string rid = Binary.ReadString(command.answer, ref si);
    if (rid.Length > 2) { //2 is "ok"
      Fail();
    } else {
      ParseOkAnswer(ref si);
    }
  }
  protected RemoteBackend remoteBackend;
  public override void PrepareCommandData(RemoteBackend rbackend)
  {
    remoteBackend = rbackend;

    MemoryStream output = new MemoryStream();
    // Field order is the command id, then the external id, then the subclass parameters from
    // WriteCommandParam.
    Binary.MSWriteUInt32(output, cmdID);
    Binary.MSWriteString(output, RemoteBackend.externId);
    WriteCommandParam(output);

    // Copy all commands to command.data
    command.data = new byte[output.Length];
    // GetBuffer can be longer than the written data, so only Length bytes are copied.
    System.Buffer.BlockCopy(output.GetBuffer(), 0, command.data, 0, command.data.Length);
  }

  public virtual void WriteCommandParam(MemoryStream dat)
  {
  }

  /// <summary>
  /// Subclasses read their fields starting at i, just past the status string.
  /// </summary>
  public virtual void ParseOkAnswer(ref int i)
  {
    Finish();
  }
  public override string ToString()
  {
    return base.ToString() + " cmdID = "+cmdID;
  }
}
