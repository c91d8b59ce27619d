/*
 * Reads and writes single bits and unsigned bit fields in a byte array, with bit position p held
 * in byte p / 8; positions past the array end are ignored on write and read as false.
 */
using UnityEngine;

public static class BitArreyUtil
{
    static readonly byte[] theBitTableP = { 1, 2, 4, 8, 16, 32, 64, 128 };
    static readonly byte[] theBitTableN = { 254, 253, 251, 247, 239, 223, 191, 127 };

    public static void SetBit(byte[] theByteArrey, int thePosition, bool theValue)
    {
        int theIndex = thePosition / 8;
        int theBit = thePosition % 8;
        if(theIndex < theByteArrey.Length)
        {
            if(theValue)
            {
                theByteArrey[theIndex] |= theBitTableP[theBit];
            }
            else
            {
                theByteArrey[theIndex] &= theBitTableN[theBit];
            }
        }
    }

    public static bool GetBit(byte[] theByteArrey, int thePosition)
    {
        bool theValue = false;
        int theIndex = thePosition / 8;
        int theBit = thePosition % 8;
        if (theIndex < theByteArrey.Length)
        {
            theValue = (theByteArrey[theIndex] & theBitTableP[theBit]) > 0;
        }
        return theValue;
    }

    public static void SetInt(byte[] theByteArrey, int thePosition, int theLength, int theValue)
    {
        // Fields are stored most significant bit first: SetInt(a, 3, 4, 5) writes bits 3 to 6 as
        // 0, 1, 0, 1, filling from the low bit at position 6.
        int theIndex = thePosition + theLength - 1;
        for(int i = 0;i < theLength;i++)
        {
            SetBit(theByteArrey, theIndex - i, 0 < theValue % 2);
            theValue /= 2;
        }
    }

    public static int GetInt(byte[] theByteArrey, int thePosition, int theLength)
    {
        int ret = 0;
        for(int i = 0;i < theLength;i++)
        {
            // Shifting left before each bit is added mirrors SetInt, so reading those same bits
            // back yields 5.
            ret *= 2;
            if(GetBit(theByteArrey, thePosition + i))
            {
                ret++;
            }
        }
        return ret;
    }
}
