/*
 * Holds one A/B test assignment that travels as binary: a test id, the group this client is in and
 * a list of effects. Each effect carries a type, four parameters and one value per group A to D.
 * Applying the test hands its group to every effect, which picks the matching value. Read and
 * Write walk the fields in the same order, so a change to one needs the same change to the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ABTestEffect
{
	public ABTestEffectType type;
	public string param1;
	public string param2;
	public string param3;
	public string param4;
	public string valueA;
	public string valueB;
	public string valueC;
	public string valueD;

	public ABTestEffect()
	{
	}

	/// <summary>
	/// Maps the group to its value; any other group logs an error and falls back to valueA.
	/// </summary>
	private string GetValue(ABGroup group)
	{
		switch (group)
		{
			case ABGroup.A:
				return valueA;

			case ABGroup.B:
				return valueB;

			case ABGroup.C:
				return valueC;

			case ABGroup.D:
				return valueD;

			default:
				Debug.LogError("Wrong group value!");
				return valueA;
		}
	}

	public void Read(byte[] bytes, ref int i)
	{
		type = (ABTestEffectType)Binary.ReadUInt8(bytes, ref i);
		param1 = Binary.ReadString(bytes, ref i);
		param2 = Binary.ReadString(bytes, ref i);
		param3 = Binary.ReadString(bytes, ref i);
		param4 = Binary.ReadString(bytes, ref i);
		valueA = Binary.ReadString(bytes, ref i);
		valueB = Binary.ReadString(bytes, ref i);
		valueC = Binary.ReadString(bytes, ref i);
		valueD = Binary.ReadString(bytes, ref i);
	}

	public void Apply(ABGroup group)
	{
		// Only SERVER_CONST has an effect: the server constant named by param1 gets this group's
		// value, e.g. group C sets it to valueC; other types pass through with no change.
		switch (type)
		{
			case ABTestEffectType.SERVER_CONST:
				Model.ChangeServerConst(param1, GetValue(group));
				break;
		}
	}

	public void Write(MemoryStream ms)
	{
		Binary.MSWriteUInt8(ms, (int)type);
		Binary.MSWriteString(ms, param1);
		Binary.MSWriteString(ms, param2);
		Binary.MSWriteString(ms, param3);
		Binary.MSWriteString(ms, param4);
		Binary.MSWriteString(ms, valueA);
		Binary.MSWriteString(ms, valueB);
		Binary.MSWriteString(ms, valueC);
		Binary.MSWriteString(ms, valueD);
	}
}

public class ABTestInfo
{
	public uint ab_test_id;
	public ABGroup group;
	public List<ABTestEffect> effects;

	public ABTestInfo()
	{
	}

	public void Read(byte[] bytes, ref int i)
	{
		ab_test_id = Binary.ReadUInt32(bytes, ref i);
		group = (ABGroup) Binary.ReadUInt8(bytes, ref i);
		// The count is read as 16-bit, matching Write; a zero count leaves an empty list.
		int count = Binary.ReadUInt16(bytes, ref i);
		effects = new List<ABTestEffect>();
		for (; count > 0; count--)
		{
			var effect = new ABTestEffect();
			effect.Read(bytes, ref i);
			effects.Add(effect);
		}
	}

	public void Apply()
	{
		foreach (ABTestEffect effect in effects)
		{
			effect.Apply(group);
		}
	}

	public void Write(MemoryStream ms)
	{
		Binary.MSWriteUInt32(ms, ab_test_id);
		Binary.MSWriteUInt8(ms, (int) group);
		Binary.MSWriteUInt16(ms, (uint) effects.Count);
		for (int i = 0; i < effects.Count; ++i)
		{
			effects[i].Write(ms);
		}
	}

	public string groupAsString
	{
		get
		{
			switch(group)
			{
				case ABGroup.A:
					return "A";
				case ABGroup.B:
					return "B";
				case ABGroup.C:
					return "C";
				case ABGroup.D:
					return "D";
				// Groups outside A to D show as "0".
				default:
					return "0";
			}
		}
	}
}
