namespace Frontend.WPF.ValidationRules
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;

    /// <summary>
    /// Validation Rule Class to enable the validation of the 
    /// User entered value against a min and max range
    /// </summary>
    public class TwoIntRangeRule : ValidationRule
    {
        public int Min { get; set; }

        public int Max { get; set; }

        /// <summary>
        /// Perform the validation by checking the user input
        /// against the declared MIN and MAX properties. 
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="cultureInfo">Current Culture Info information.</param>
        /// <returns>True if the value is between Min and Max.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var index = 0;
            //Try/Catch block to handle erroneous conversion to integer
            try
            {
                //Check if value is null or an empty string
                if (value != null && value.ToString().Length > 0)
                    index = int.Parse(value.ToString());
            }
            catch (Exception)
            {
                return new ValidationResult(false, null);
            }

            if ((index < Min) || (index > Max))
            {
                return new ValidationResult(false, null);
            }

            return new ValidationResult(true, null);
        }
    }
}
