/*
 * Something with a read-only toggled state.
 */
namespace Frontend.Controls.WPF.Misc
{
    public interface IToggleable
    {
        #region PROPERTIES

        bool IsToggled { get; }
        #endregion
    }
}
