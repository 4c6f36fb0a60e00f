/*
 * Negative sign style: system-defined or a plain minus.
 */
namespace Frontend.Controls.WPF.NumericUpDownControl
{
    public enum NegativeSignType
    {
        #region FIELDS

        System_Defined, Minus
        #endregion
    }
}
