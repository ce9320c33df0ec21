/*
 * Parses a bonus, optionally preceded by a 16-bit index, and keeps a copy of the exact bytes
 * consumed so Write can replay them unchanged.
 */
using System;
using System.IO;

public class BonusInstance
{
	public int index;
	public Bonus bonus;

	/// <summary>
	/// Оригинальные бинарные данные для этого бонуса.
	/// </summary>
	public byte[] cachedData;

	public BonusInstance()
	{
		this.bonus = null;
		this.cachedData = null;
	}

	public void Read(byte[] bytes, ref int i, bool useIndex = true)
	{
		if (useIndex)
		{
			this.index = Binary.ReadUInt16(bytes, ref i);
		}

		// чтение сырых данных в кэш
		{
			int start = i;
			this.bonus = new Bonus(bytes, ref i);

			int length = i - start;

			this.cachedData = new byte[length];
			Buffer.BlockCopy(bytes, start, this.cachedData, 0, this.cachedData.Length);
		}
	}

	public void Write(MemoryStream ms, bool useIndex = true)
	{
		if (useIndex)
		{
			Binary.MSWriteUInt16(ms, (uint)this.index);
		}

		// Cached bytes win over the bonus object, so edits to bonus after Read are not written;
		// useIndex must match the Read call.
		if (this.cachedData != null)
		{
			ms.Write(this.cachedData, 0, this.cachedData.Length);
		}
		else
		{
			this.bonus.Write(ms);
		}
	}
}
