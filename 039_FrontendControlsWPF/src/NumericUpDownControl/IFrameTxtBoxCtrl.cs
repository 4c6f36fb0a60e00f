/*
 * Internal contract for a framed control that exposes its inner WPF TextBox.
 */
using System.Windows.Controls;

namespace Frontend.Controls.WPF.NumericUpDownControl
{
    #region USING



    #endregion

    internal interface IFrameTxtBoxCtrl
    {
        #region PROPERTIES

        TextBox TextBox { get; }

        #endregion
    }
}
