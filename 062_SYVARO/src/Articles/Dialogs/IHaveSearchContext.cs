/*
 * Exposes a covariant search context of the given tree type.
 */
namespace SYVARO.Articles.Dialogs
{
    public interface IHaveSearchContext<out TTree>
    {
        TTree SearchContext { get; }
    }
}
