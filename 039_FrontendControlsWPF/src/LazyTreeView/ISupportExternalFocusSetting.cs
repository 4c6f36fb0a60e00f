/*
 * A view that can be told from outside to take keyboard focus.
 */
namespace Frontend.Controls.WPF.LazyTreeView
{
    #region USING

    using Frontend.WPF.View;

    #endregion

    public interface ISupportExternalFocusSetting : IView
    {
        #region METHODS

        void SetKeyboardFocus();

        #endregion
    }
}
