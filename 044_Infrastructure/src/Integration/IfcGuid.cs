using System;
using System.Globalization;
using System.Text;

namespace Infrastructure.Integration
{
    /// <summary>
    /// The 22-character IFC form of a GUID (IFC's base-64 alphabet, 6 bits a character: the first
    /// byte gives 2 characters, each following 3 bytes give 4), and the IFC GUID of a Revit element
    /// made from its unique id.
    /// </summary>
    public static class IfcGuid
    {
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string ToIfcGuid(Guid guid)
        {
            // The bytes in the order the GUID is written ("N" format), most significant first.
            var hex = guid.ToString("N");
            var bytes = new byte[16];
            for (var i = 0; i < 16; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }

            var result = new StringBuilder(22);
            Append(result, bytes[0], 2);
            for (var i = 1; i < 16; i += 3)
            {
                Append(result, ((uint)bytes[i] << 16) | ((uint)bytes[i + 1] << 8) | bytes[i + 2], 4);
            }

            return result.ToString();
        }

        /// <summary>
        /// A Revit unique id is the GUID of the editing episode, a dash and the element id as 8 hex
        /// digits; the element's GUID is the episode GUID with its last 32 bits XOR-ed with the
        /// element id.
        /// </summary>
        public static string RevitElementUniqueIdToIfcGuid(string uniqueId)
        {
            if (uniqueId == null)
            {
                throw new ArgumentNullException(nameof(uniqueId));
            }

            if (uniqueId.Length != 45 || uniqueId[36] != '-')
            {
                throw new ArgumentException("Not a Revit element unique id: " + uniqueId, nameof(uniqueId));
            }

            var episode = uniqueId.Substring(0, 36);
            var elementId = uint.Parse(uniqueId.Substring(37, 8), NumberStyles.HexNumber);
            var last = uint.Parse(episode.Substring(28, 8), NumberStyles.HexNumber);
            var guid = new Guid(episode.Substring(0, 28) + (last ^ elementId).ToString("x8"));
            return ToIfcGuid(guid);
        }

        private static void Append(StringBuilder result, uint number, int digits)
        {
            var chars = new char[digits];
            for (var i = digits - 1; i >= 0; i--)
            {
                chars[i] = Alphabet[(int)(number % 64)];
                number /= 64;
            }

            result.Append(chars);
        }
    }
}
