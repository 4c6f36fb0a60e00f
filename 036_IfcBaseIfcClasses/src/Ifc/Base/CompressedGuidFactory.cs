/*
 * Builds a 22-character identifier from a fresh random GUID. It splits the 16 bytes into one 8-bit
 * value and five 24-bit values and writes each value in base 64 using a fixed 64-character
 * alphabet.
 */
using System;

namespace Ifc.Base
{
    public class CompressedGuidFactory
    {
        private const string CONVERSION_TABLE_64 =
            "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string Build()
        {
            var guid = Guid.NewGuid().ToByteArray();
            
            // Bytes are taken from last to first: byte 15 alone, then the triples 14-12 down to
            // 2-0, each packed high byte first into a 24-bit number.
            var lastByte = (uint) guid[15];
            var bytes14To12 = ((uint) guid[14] << 16) + ((uint) guid[13] << 8) + (uint) guid[12];
            var bytes11To9 = ((uint) guid[11] << 16) + ((uint) guid[10] << 8) + (uint) guid[9];
            var bytes8To6 = ((uint) guid[8] << 16) + ((uint) guid[7] << 8) + (uint) guid[6];
            var bytes5To3 = ((uint) guid[5] << 16) + ((uint) guid[4] << 8) + (uint) guid[3];
            var bytes2To0 = ((uint) guid[2] << 16) + ((uint) guid[1] << 8) + (uint) guid[0];              
                                           
            var str = string.Empty;
            // The first value gets len 3, which Encode turns into 2 digits; 255 is below 64
            // squared, which is 4096, so it fits. Later values get len 5, which gives 4 digits,
            // and 64 to the fourth equals 2 to the 24th, so every 24-bit value fits: 2 + 5 x 4 =
            // 22 characters.
            var len = 3;
            
            foreach (var number in new[]
            {
                lastByte, bytes14To12, bytes11To9, bytes8To6, bytes5To3, bytes2To0
            })
            {
                string code;
                
                if (!Encode(number, out code, 5, len))
                {
                    return string.Empty;
                }

                str += code;
                
                len = 5;
            }
            
            return str;
        }

        private static bool Encode(uint number, out string code, int numberOfElements, int len)
        {
            code = string.Empty;

            if (len > 5)
            {
                return false;
            }

            var num = number;
            
            var length = len - 1;
            
            var chArray = new char[5];
            
            // Digits are filled from the right. For 255 with len 3, index 1 gets alphabet entry 63
            // (255 mod 64) and index 0 gets entry 3 (255 / 64), which leaves num at 0.
            for (var index = 0; index < length; ++index)
            {
                chArray[length - index - 1] = CONVERSION_TABLE_64[(int) (num % 64U)];
                
                num /= 64U;
            }

            // A nonzero remainder means the number needs more than len - 1 digits; Build then
            // returns an empty string.
            if (num != 0U)
            {
                return false;
            }
            
            code = new string(chArray, 0, len - 1);
            
            return true;
        }
    }
}
