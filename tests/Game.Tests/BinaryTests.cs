/*
 * Writes a Cyrillic string, a negative int, a bool and a float, then reads them back in order
 * through one shared index, which must end exactly at the data length; an empty Bonus must
 * round-trip the same way.
 */
using System.IO;
using Xunit;

public class BinaryTests
{
	[Fact]
	public void WrittenValuesReadBackInOrder()
	{
		var ms = new MemoryStream();
		Binary.MSWriteString(ms, "привет");
		Binary.MSWriteInt32(ms, -123456);
		Binary.MSWriteBool(ms, true);
		Binary.MSWriteFloat(ms, 2.5f);
		var dat = ms.ToArray();
		var i = 0;
		Assert.Equal("привет", Binary.ReadString(dat, ref i));
		Assert.Equal(-123456, Binary.ReadInt32(dat, ref i));
		Assert.True(Binary.ReadBool(dat, ref i));
		Assert.Equal(2.5f, Binary.ReadFloat(dat, ref i));
		Assert.Equal(dat.Length, i);

		ms = new MemoryStream();
		new Bonus().Write(ms);
		i = 0;
		new Bonus(ms.ToArray(), ref i);
		Assert.Equal(ms.Length, i);
	}
}
