/*
 * Holds the pane name, selection text and search text of one pane title and derives the displayed
 * title from them through a function supplied by the builder. Each setter raises change
 * notifications for its own property and for FullTitle.
 */
using System;
using System.Linq.Expressions;
using Frontend.WPF.PropertyChanged;

namespace Desktop.Common.PaneTitles
{
  public class Title : PropertyChangedImpl
  {
    private string selectionTitle;
    private string searchTitle;
    private string paneName;

    public Title(string paneName, Func<Title, string> fullTitleFunc)
    {
      PaneName = paneName;
      FullTitleFunc = fullTitleFunc;
    }

    /// <summary>
    /// Recomputed on every read rather than cached, so it reflects the current parts.
    /// </summary>
    public string FullTitle => FullTitleFunc(this);

    public string SelectionTitle
    {
      get => selectionTitle;
      set
      {
        selectionTitle = value;
        Notify(nameof(SelectionTitle));
        Notify(() => FullTitle);
      }
    }

    public string SearchTitle
    {
      get => searchTitle;
      set
      {
        searchTitle = value;
        Notify(nameof(SearchTitle));
        Notify(() => FullTitle);
      }
    }

    public string PaneName
    {
      get => paneName;
      private set
      {
        paneName = value;
        Notify(nameof(PaneName));
        Notify(() => FullTitle);
      }
    }

    private Func<Title, string> FullTitleFunc { get; }

    public override string ToString()
    {
      return FullTitle;
    }
  }
}
