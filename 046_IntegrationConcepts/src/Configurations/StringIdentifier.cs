/*
 * A one- or two-part identifier. Key joins the two parts with '#', and PresentationValue joins
 * them with " - "; either falls back to PartOne alone when PartTwo is null or empty.
 */
namespace Integration.Concepts.Configurations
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
                    return PartOne;
                // For example, the parts "Doors" and "Internal" give the key "Doors#Internal" and
                // the presentation value "Doors - Internal".
                return PartOne + '#' + PartTwo;
            }
        }

        public string PresentationValue
        {
            get
            {
                if (string.IsNullOrEmpty(PartTwo))
                    return PartOne;
                return PartOne + " - " + PartTwo;
            }
        }

        /// <summary>
        /// Formatting an instance as a string therefore gives the '#' key form, not the
        /// presentation form.
        /// </summary>
        public override string ToString()
        {
            return Key;
        }
    }
}
