/*
 * Holds the text functions a title builder calls to describe a selection: a non-generic base so
 * rule sets can be stored by type, and a generic subclass with per-count functions.
 */
using System;
using System.Collections.Generic;
using Languages;

namespace Desktop.Common.PaneTitles
{
  public abstract class RuleSet
  {
    /// <summary>
    /// Defaults keep both functions callable when unset.
    /// </summary>
    protected RuleSet()
    {
      NoSelectionTitleFunc = () => string.Empty;
      AllSelectedTitleFunc = () => Language.GetLang("LANG_ALL");
    }

    public Func<string> AllSelectedTitleFunc { get; set; }

    public Func<string> NoSelectionTitleFunc { get; set; }          //Empty selection - set to eg. LANG_NONE_SELECTED
  }

  public class RuleSet<T> : RuleSet
  {
    public Func<IEnumerable<T>, string> WhenOneItem { get; set; }

    public Func<IEnumerable<T>, string> WhenTwoItems { get; set; }

    public Func<IEnumerable<T>, string> WhenManyItems { get; set; }
  }
}
