/*
 * Builds a pane title from the pane name and an optional bracketed selection part; search updates
 * and clears are ignored, so the Title's search text never changes here. The selection text comes
 * from a RuleSet keyed by the selection's element type and picked by how many non-null items are
 * selected. Each selection update writes Title.SelectionTitle, which makes the Title recompute its
 * full text through ComposeFullName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Desktop.Common.PaneTitles
{
  public class PaneNameSelectionTitleBuilder: ITitleBuilder
  {
    private const int MaxTitleLength = 60;

    private readonly SupportsMultiSelection supportsMultiSelection;
    private readonly string emptySelectionPart = string.Empty;
    /// <summary>
    /// Each entry is cast to RuleSet&lt;T&gt; by GetRuleFor, so the value stored under typeof(T)
    /// must be of that generic type.
    /// </summary>
    private readonly Dictionary<Type, RuleSet> rules;

    public PaneNameSelectionTitleBuilder(string paneName, SupportsMultiSelection supportsMultiSelection, ITitleGenerationRules titleGenerationRules)
    {
      Title = new Title(paneName, ComposeFullName);
      this.supportsMultiSelection = supportsMultiSelection;
      rules = new Dictionary<Type, RuleSet>();
      rules.AddRangeUnique(titleGenerationRules.RuleSets);
    }

    public Title Title { get; }

    public void UpdateSelectionTitleBasedOn<T>(IEnumerable<T> selection)
    {
      // Without a rule for T the selection part is cleared rather than letting the dictionary
      // lookup throw.
      if( HasRuleFor(typeof(T)) == false )
      {
        Title.SelectionTitle = emptySelectionPart;
        return;
      }

      Title.SelectionTitle = GenerateSelectionPart(selection);
    }

    public void ClearSearchTitle()
    {
      //Eats event as builder does not support title suffix for search string
    }

    public void ClearSelectionTitle()
    {
      Title.SelectionTitle = emptySelectionPart;
    }

    public void UpdateSearchTitleFor(Domain.Services.Filter.ISearch search)
    {
      //Eats event as builder does not support title suffix for search string
    }

    private static string ComposeFullName(Title title)
    {
      // Example: pane "Orders" with selection "North" gives "Orders [North]"; with no selection a
      // null PaneName becomes an empty string before truncation.
      if (title.SelectionTitle.IsNullOrEmpty() == true)
        return TruncateTitle(title.PaneName ?? "");
      return TruncateTitle($"{title.PaneName} [{title.SelectionTitle}]");
    }

    private static string TruncateTitle(string originalTitle)
    {
      return originalTitle.Truncate(MaxTitleLength, "...");
    }

    private bool HasRuleFor(Type type)
    {
      return rules.ContainsKey(type);
    }

    private RuleSet<T> GetRuleFor<T>(Type type)
    {
      return (RuleSet<T>)rules[type];
    }

    private string GenerateSelectionPart<T>(IEnumerable<T> selection)
    {
      // Nulls are filtered out before counting, so a selection of [a, null] is treated as one
      // item.
      var items = selection.Where(i => i != null)
                           .ToList();

      var itemCount = items.Count;

      var ruleSet = GetRuleFor<T>(typeof(T));
      // A null entry stored for the type yields an empty selection part.
      if( ruleSet == null )
        return emptySelectionPart;

      // Without multi-selection, counts 0, 1, 2 and 3 or more map to the no-selection text,
      // WhenOneItem, WhenTwoItems and WhenManyItems.
      if (supportsMultiSelection == SupportsMultiSelection.No)
      {
        switch(itemCount)
        {
          case 0: return ruleSet.NoSelectionTitleFunc();
          case 1: return ruleSet.WhenOneItem(items);
          case 2: return ruleSet.WhenTwoItems(items);
          default: return ruleSet.WhenManyItems(items);
        }
      }
      else
      {
        switch(itemCount)
        {
          case 0: return ruleSet.NoSelectionTitleFunc();
          case 1: return ruleSet.WhenOneItem(items);
          // When multi select is supported the third branch is meaningless!
          default: return ruleSet.NoSelectionTitleFunc();
        }
      }
    }
  }
}
