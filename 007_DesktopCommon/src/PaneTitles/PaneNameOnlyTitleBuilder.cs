using System.Collections.Generic;
using Domain.Services.Filter;


namespace Desktop.Common.PaneTitles
{
  /// <summary>
  /// Title text is always just the pane name. All update and clear calls are no-ops.
  /// </summary>
  public class PaneNameOnlyTitleBuilder: ITitleBuilder
  {
    public PaneNameOnlyTitleBuilder(string paneName)
    {
      // There is no truncation and no null substitution here, so a null pane name gives a null
      // FullTitle.
      Title = new Title(paneName, title => title.PaneName);
    }

    public Title Title { get; }

    public void UpdateSelectionTitleBasedOn<T>(IEnumerable<T> selection)
    {
      // Eats event as this PaneTitleBuilder does not consider selection
    }

    public void UpdateSearchTitleFor(ISearch search)
    {
      // Eats event as this PaneTitleBuilder does not consider search
    }

    public void ClearSearchTitle()
    {
      // Eats event as this PaneTitleBuilder does not consider search
    }

    public void ClearSelectionTitle()
    {
      // Eats event as this PaneTitleBuilder does not consider selection
    }
  }
}
