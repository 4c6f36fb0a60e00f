/*
 * Direction of a spinner button arrow: down, up, left or right.
 */
namespace Frontend.Controls.WPF.NumericUpDownControl
{
    #region USING

    #endregion



    #region SPINNER

    public enum ButtonArrowType
    {
        #region FIELDS

        Down, Up, Left, Right
        #endregion
    }

    #endregion
}
