/*
 * Marks view models whose unsaved-change flag can be read and set.
 */
namespace Desktop.Common.ViewModels
{
    public interface ISaveable
    {
        bool IsDirty
        {
            get; set;
        }
    }
}
