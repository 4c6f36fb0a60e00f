/*
 * Declares read-only label texts for inherited, overwritten and removed-overwrite values.
 */
namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    public interface IHeaderLabels
    {
        string InheritedValue { get; }
        string OverwrittenValue { get; }
        string RemoveOverwrittenValue { get; }
    }
}
