/*
 * Checks BitField on byte, ushort and uint values: setting and clearing a bit through a ref
 * argument, testing a bit, the answers for a bit index at or past the width, and splitting a bit
 * number into a byte index and a bit position.
 */
using ATV31Faults;
using Xunit;

namespace ATV31Faults.Tests
{
    public class BitFieldTests
    {
        [Fact]
        public void EnableDisable_SetAndClearABit()
        {
            byte byValue = 0x01;
            Assert.Equal(0x09, BitField.Enable(ref byValue, 3));
            Assert.Equal(0x08, BitField.Disable(ref byValue, 0));
            Assert.Equal(0x08, byValue);
        }

        [Fact]
        public void IsTrueIsFalse_TestABitOfEachWidth()
        {
            Assert.True(BitField.IsTrue((byte)0x80, 7));
            Assert.True(BitField.IsTrue((ushort)0x8000, 15));
            Assert.True(BitField.IsTrue(0x80000000u, 31));
            Assert.True(BitField.IsFalse(0x80000000u, 30));
        }

        [Fact]
        public void PastTheWidth_AnswersZeroOrFalse()
        {
            byte byValue = 0xFF;
            // Bit 8 lies past a byte, so Enable and Disable answer 0 and leave byValue at 0xFF.
            Assert.Equal(0, BitField.Enable(ref byValue, 8));
            Assert.Equal(0, BitField.Disable(ref byValue, 8));
            Assert.Equal(0xFF, byValue);
            Assert.False(BitField.IsTrue((byte)0xFF, 8));
            Assert.False(BitField.IsTrue((ushort)0xFFFF, 16));
            Assert.False(BitField.IsTrue(0xFFFFFFFFu, 32));
        }

        [Fact]
        public void RetrievePosition_GivesByteIndexAndBit()
        {
            int iIndex = 0, iBitPos = 0;
            // Bit 10 sits in byte 10 / 8 = 1 at position 10 % 8 = 2; with the last argument true
            // the position counts from the other end, 7 - 2 = 5.
            BitField.RetrievePosition(10, ref iIndex, ref iBitPos, false);
            Assert.Equal((1, 2), (iIndex, iBitPos));

            BitField.RetrievePosition(10, ref iIndex, ref iBitPos, true);
            Assert.Equal((1, 5), (iIndex, iBitPos));
        }
    }
}
