/*
 * Where the negative sign goes: system-defined, prefix or suffix.
 */
namespace Frontend.Controls.WPF.NumericUpDownControl
{
    #region NEGATIVE SIGN

    #endregion

    public enum NegativeSignSide
    {
        #region FIELDS
        System_Defined, Prefix, Suffix
        #endregion
    }
}
