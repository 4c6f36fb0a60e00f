/*
 * Reports how many inner selectors a view model holds, for template selection.
 */
namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public interface IHaveInnerSelectors
    {
        int SelectorCount { get; }
    }
}
