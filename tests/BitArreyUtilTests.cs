using Xunit;

public class BitArreyUtilTests
{
    [Fact]
    public void SetIntAndGetIntKeepTheMostSignificantBitFirst()
    {
        byte[] theData = new byte[2];
        BitArreyUtil.SetInt(theData, 0, 14, 12345);
        BitArreyUtil.SetInt(theData, 14, 2, 5);
        Assert.Equal(12345, BitArreyUtil.GetInt(theData, 0, 14));
        // 5 in 2 bits keeps only its low bits, 01.
        Assert.Equal(1, BitArreyUtil.GetInt(theData, 14, 2));
        // The first bit written is the value's highest: 12345 = 11000000111001.
        Assert.True(BitArreyUtil.GetBit(theData, 0));
        Assert.False(BitArreyUtil.GetBit(theData, 2));
        // Past the end: ignored on write, false on read.
        BitArreyUtil.SetInt(theData, 15, 4, 15);
        Assert.Equal(0b1000, BitArreyUtil.GetInt(theData, 15, 4));
    }
}
