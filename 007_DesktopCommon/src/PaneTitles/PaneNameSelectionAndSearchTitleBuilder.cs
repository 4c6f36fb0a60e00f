/*
 * Builds a pane title from a fixed pane name plus an optional selection part and an optional
 * search part, all held on one shared Title whose composer is ComposeFullName. The selection text
 * comes from a RuleSet looked up by the selection's element type, and the search text comes from
 * the search's name. Each update sets one Title property, which makes the Title recompute and
 * announce its full text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Filter;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.PaneTitles
{
  public class PaneNameSelectionAndSearchTitleBuilder : ITitleBuilder
  {
    /// <summary>
    /// Length limit passed to Truncate for every composed title, including the bare pane name.
    /// </summary>
    private const int MaxTitleLength = 60;

    private readonly SupportsMultiSelection supportsMultiSelection;
    private readonly string emptySelectionPart = string.Empty;
    /// <summary>
    /// Rule sets keyed by selection element type; an entry stored under typeof(T) must be a
    /// RuleSet&lt;T&gt;, because GetRuleFor casts it.
    /// </summary>
    private readonly Dictionary<Type, RuleSet> rules;

    public PaneNameSelectionAndSearchTitleBuilder(string paneName, SupportsMultiSelection supportsMultiSelection, ITitleGenerationRules rules)
    {
      // ComposeFullName is static and reads only the Title passed in, so it can be handed over
      // before the fields below are set.
      Title = new Title(paneName, ComposeFullName);
      this.supportsMultiSelection = supportsMultiSelection;
      this.rules = new Dictionary<Type, RuleSet>();
      this.rules.AddRangeUnique(rules.RuleSets);
    }

    public Title Title { get; }

    public void UpdateSelectionTitleBasedOn<T>(IEnumerable<T> selection)
    {
      // A type with no rule clears the selection part instead of reaching the dictionary lookup in
      // GetRuleFor, which would throw.
      if (HasRuleFor(typeof (T)) == false)
      {
        Title.SelectionTitle = emptySelectionPart;
        return;
      }

      Title.SelectionTitle = GenerateSelectionPart(selection);
    }

    public void ClearSearchTitle()
    {
      Title.SearchTitle = string.Empty;
    }

    public void ClearSelectionTitle()
    {
      Title.SelectionTitle = emptySelectionPart;
    }

    public void UpdateSearchTitleFor(ISearch search)
    {
      Title.SearchTitle = GenerateSearchPart(search);
    }

    private static string GenerateSearchPart(ISearch search)
    {
      // A search with no name clears the search part, so ComposeFullName leaves it out of the
      // brackets.
      if (string.IsNullOrEmpty(search.Name))
      {
        return string.Empty;
      }

      return $"{Language.GetLang("LANG_SEARCH")}: {search.Name}";
    }

    /// <summary>
    /// Picks one of four shapes by which parts are empty; for example, pane "Orders", selection
    /// "North" and search "X: Open" give "Orders [North &amp; X: Open]", and a null PaneName with
    /// no parts gives an empty string.
    /// </summary>
    private static string ComposeFullName(Title title)
    {
      if (title.SearchTitle.IsNullOrEmpty())
      {
        if (title.SelectionTitle.IsNullOrEmpty())
          return TruncateTitle(title.PaneName ?? "");

        return TruncateTitle($"{title.PaneName} [{title.SelectionTitle}]");
      }

      if (title.SelectionTitle.IsNullOrEmpty())
        return TruncateTitle($"{title.PaneName} [{title.SearchTitle}]");

      return TruncateTitle($"{title.PaneName} [{title.SelectionTitle} & {title.SearchTitle}]");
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
      var ruleSet = GetRuleFor<T>(typeof (T));
      if (ruleSet == null)
        return emptySelectionPart;

      // Null items are dropped before counting, so [a, null, b] counts as two items.
      var items = selection.Where(i => i != null).AsList();
      var itemCount = items.Count();

      // Without multi-selection the count picks the rule: 0 gives the no-selection text, 1
      // WhenOneItem, 2 WhenTwoItems, 3 or more WhenManyItems. With multi-selection only a single
      // item gets its own text, and two or more fall back to the no-selection text.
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
      switch (itemCount)
      {
        case 0: return ruleSet.NoSelectionTitleFunc();
        case 1: return ruleSet.WhenOneItem(items);
        default: return ruleSet.NoSelectionTitleFunc();
      }
    }

    private static string TruncateTitle(string originalTitle)
    {
      return originalTitle.Truncate(MaxTitleLength, "...");
    }
  }
}
