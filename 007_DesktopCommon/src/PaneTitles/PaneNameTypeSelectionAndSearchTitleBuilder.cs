using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Filter;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Common.PaneTitles
{
  /// <summary>
  /// Composes the Pane title based on selection made in the navigation pane and the currently loaded search.
  /// The selection part of the title is composed based on a set of rules. A rule has to be defined for each selection item type supported.
  /// 
  /// The title is composed as follows:
  ///   Main pane title                 -- defined by PaneName which is also given to constructor
  ///   Selection title part            -- defined by rules and the type of the selection made in navigation tree
  ///   Search name part                -- defined by the loaded search object
  /// </summary>
  public class PaneNameTypeSelectionAndSearchTitleBuilder : ITitleBuilder
  {
    /// <summary>
    /// Unlike the other builders, each non-empty selection part is prefixed with a type label, as
    /// in "&lt;type title&gt;: &lt;rule text&gt;".
    /// </summary>
    private const int MaxTitleLength = 60;

    private readonly SupportsMultiSelection supportsMultiSelection;
    private readonly TypeToNameStringMap typeTitles;
    private readonly Dictionary<Type, RuleSet> selectionRules = new Dictionary<Type, RuleSet>();

    public PaneNameTypeSelectionAndSearchTitleBuilder(string paneName, SupportsMultiSelection supportsMultiSelection, ITitleGenerationRules titleGenerationRules)
    {
      Title = new Title(paneName, ComposeFullName);
      this.supportsMultiSelection = supportsMultiSelection;
      this.selectionRules.AddRangeUnique(titleGenerationRules.RuleSets);
      // Each builder creates its own map of type labels.
      typeTitles = new TypeToNameStringMap();
    }

    public Title Title { get; }

    public void UpdateSelectionTitleBasedOn<T>(IEnumerable<T> selection)
    {
      if (HasRuleFor(typeof (T)) == false)
      {
        Title.SelectionTitle = string.Empty;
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
      Title.SelectionTitle = string.Empty;
    }

    public void UpdateSearchTitleFor(ISearch search)
    {
      Title.SearchTitle = GenerateSearchPart(search);
    }

    private static string GenerateSearchPart(ISearch search)
    {
      if (string.IsNullOrEmpty(search.Name))
      {
        return string.Empty;
      }

      return $"{Language.GetLang("LANG_SEARCH")}: {search.Name}";
    }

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
      return selectionRules.ContainsKey(type);
    }

    private RuleSet<T> GetRuleFor<T>(Type type)
    {
      return (RuleSet<T>)selectionRules[type];
    }

    private string GenerateSelectionPart<T>(IEnumerable<T> selection)
    {
      // Null items are counted here and passed to the rules, so rule functions must cope with null
      // entries.
      var itemCount = selection.Count();

      // There is no null check on the cast result, unlike the other builders.
      var ruleSet = GetRuleFor<T>(typeof (T));

      if (supportsMultiSelection == SupportsMultiSelection.No)
      {
        switch(itemCount)
        {
          case 0: return ruleSet.NoSelectionTitleFunc();
          // Single and multi selections use different label maps, so a type can read singular or
          // plural.
          case 1: return $"{GetSingleSelectTypeTitle<T>()}: {ruleSet.WhenOneItem(selection)}";
          case 2: return $"{ GetMultiSelectTypeTitle<T>()}: {ruleSet.WhenTwoItems(selection)}";
          default: return $"{ GetMultiSelectTypeTitle<T>()}: {ruleSet.WhenManyItems(selection)}";
        }
      }
      switch (itemCount)
      {
        case 0: return ruleSet.NoSelectionTitleFunc();
        case 1: return $"{GetSingleSelectTypeTitle<T>()}: {ruleSet.WhenOneItem(selection)}";
        // With multi-selection, two or more items fall back to the no-selection text and get no
        // type label.
        default: return ruleSet.NoSelectionTitleFunc();
      }
    }

    private static string TruncateTitle(string originalTitle)
    {
      return originalTitle.Truncate(MaxTitleLength, "...");
    }

    private string GetSingleSelectTypeTitle<T>()
    {
      string typeTitle;
      // If a type has no registered label, its full type name is shown instead, such as
      // "Namespace.Item".
      return typeTitles.SingleSelectTypeTitles.TryGetValue(typeof (T), out typeTitle) == true ? typeTitle : typeof (T).FullName;
    }
    private string GetMultiSelectTypeTitle<T>()
    {
      string typeTitle;
      return typeTitles.MultiSelectTypeTitles.TryGetValue(typeof(T), out typeTitle) == true ? typeTitle : typeof(T).FullName;
    }
  }
}
