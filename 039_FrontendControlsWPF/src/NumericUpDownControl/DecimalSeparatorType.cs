/*
 * Decimal separator choice: system-defined, point or comma.
 */
namespace Frontend.Controls.WPF.NumericUpDownControl
{
    #region  SEPARATORS

    public enum DecimalSeparatorType
    {
        #region FIELDS

        System_Defined, Point, Comma
        #endregion
    }

    #endregion
}
