/*
 * Describes one server command: its name, optional payload and optional special URL, plus the
 * error, answer bytes and WWW request set later; the subclass also records a state length.
 */
using System.Text;
using UnityEngine;

public class CommandInfo
{
	public string specialURL;   // quick hack with special url
	public string name;
	public byte[] data;

	// to be filled in on response
	public string answerError;
	public byte[] answer;

	public WWW www;

	public CommandInfo(string name, byte[] data = null)
	{
		this.name = name;
		this.data = data;
	}

	public override string ToString()
	{
		StringBuilder result = new StringBuilder("{");
		result.AppendFormat(" name = {0}", this.name);
		result.AppendFormat(" specialUrl = {0}", specialURL);
		result.Append(" data = {");
		// The payload appears only as a byte count, 0 when null.
		result.Append((this.data != null ? this.data.Length : 0) + " bytes");
		result.Append("} }");
		return result.ToString();
	}
}

class CommandInfoState : CommandInfo
{
	public int stateLength;
	public CommandInfoState(string name, byte[] data, int stateLength)
		: base(name, data)
	{
		this.stateLength = stateLength;
	}
}
