using System;
namespace ATV31Faults 
{

    //############################################################################
    // Classe BitField
    //############################################################################
    public class BitField
    {

        /// <summary>
        /// Sets bit byIndex in byValue and returns the new value. For byIndex 8 or more it returns
        /// 0 and leaves byValue untouched. Example: byValue 0x01 with byIndex 3 gives mask 8 and a
        /// result of 0x09.
        /// </summary>
        public static byte Enable(ref byte byValue, byte byIndex)
        {
            if (byIndex >= 8)
                return 0;

            uint iMask = (byte)Math.Pow(2, byIndex);

            byValue = (byte)(byValue | Convert.ToByte(iMask));

            return byValue;
        }

        /// <summary>
        /// Clears bit byIndex and returns the new value. For byIndex 8 or more it returns 0 without
        /// touching byValue, and a caller cannot tell that apart from a cleared result of 0.
        /// </summary>
        public static byte Disable(ref byte byValue, byte byIndex)
        {
            if (byIndex >= 8)
                return 0;

            uint iMask = (byte)Math.Pow(2, byIndex);

            byValue = (byte)(byValue & ~Convert.ToByte(iMask));

            return byValue;
        }
        /// <summary>
        /// Test si le bit à l'index IIndex dans byValue est égal à 1.
        /// </summary>
        /// <param name="byValue"></param>
        /// <param name="byIndex"></param>
        /// <returns></returns>
        public static bool IsTrue(byte byValue, byte byIndex)
        {
            // Each overload checks its own width, so an index past the type's width returns false
            // instead of reaching the 32-bit test.
            if (byIndex >= 8)
                return false;

            return IsTrue((uint)byValue, byIndex);
        }

        /// <summary>
        /// Test si le bit à l'index IIndex dans byValue est égal à 1.
        /// </summary>
        /// <param name="iValue"></param>
        /// <param name="byIndex"></param>
        /// <returns></returns>
        public static bool IsTrue(ushort iValue, byte byIndex)
        {
            if (byIndex >= 16)
                return false;

            return IsTrue((uint)iValue, byIndex);
        }
        /// <summary>
        /// Test si le bit à l'index IIndex dans byValue est égal à 1.
        /// </summary>
        /// <param name="iValue"></param>
        /// <param name="byIndex"></param>
        /// <returns></returns>
        public static bool IsTrue(uint iValue, byte byIndex)
        {
            if (byIndex >= 32)
                return false;

            uint iMask = (uint) Math.Pow(2, byIndex);

            return ((iValue & iMask) == iMask);
        }
        /// <summary>
        ///  Test si le bit à l'index IIndex dans byValue est égal à 0.
        /// </summary>
        /// <param name="byValue"></param>
        /// <param name="byIndex"></param>
        /// <returns></returns>
        public static bool IsFalse(uint iValue, byte byIndex)
        {
            return !IsTrue(iValue, byIndex);
        }

        /// <summary>
        /// Splits a flat bit position into a byte index and a bit within that byte. Example:
        /// position 13 gives index 1 and bit 5, or bit 2 when bReverse counts from the high bit. A
        /// negative position gives negative results, because C# % keeps the sign.
        /// </summary>
        public static void RetrievePosition(
            int iPositionIn, 
            ref int iIndexOut, 
            ref int iOutBitPos, 
            bool bReverse)
        {         
            if (bReverse)
            {
                iOutBitPos = 7 - (iPositionIn % 8);
            }
            else
            {
                iOutBitPos = iPositionIn % 8;
            }

            iIndexOut = iPositionIn / 8;
        }
    }
}
