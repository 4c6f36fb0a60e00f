/*
 * Two-part identifier whose Key joins the parts with '#' and whose PresentationValue joins them
 * with ' - '; a null or empty PartTwo leaves PartOne alone in both. Example: ('Walls', 'Inner')
 * gives "Walls#Inner" and "Walls - Inner".
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class StringIdentifier : IIdentifier
    {
        public StringIdentifier(string partOne, string partTwo = null)
        {
            PartOne = partOne;
            PartTwo = partTwo;
        }

        public string PartOne { get; private set; }
        public string PartTwo { get; private set; }

        public string Key
        {
            get
            {
                if (string.IsNullOrEmpty(PartTwo))
                {
                    return PartOne;
                }
                return PartOne + "#" + PartTwo;
            }
        }

        public string PresentationValue
        {
            get
            {
                if (string.IsNullOrEmpty(PartTwo))
                {
                    return PartOne;
                }
                return PartOne + " - " + PartTwo;
            }
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
