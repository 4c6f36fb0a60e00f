/*
 * Stores up to three message texts and translates them again on every property read: words
 * starting with LANG_ are looked up through Languages.Language, while other words pass through
 * unchanged.
 */
namespace Infrastructure.Data
{
  using Infrastructure.Extensions;
  using System;
  using System.Collections.Generic;

  public sealed class SqlErrorMessage
  {
    private readonly string mainDescription;
    private readonly string smallText;
    private readonly string detailedDescription;
    public SqlErrorMessage(string message, string smallText = null, string description = null)
    {
      this.mainDescription = message;
      this.smallText = smallText;
      this.detailedDescription = description;
    }
    public string MainDescription
    {
      get
      {
        return this.TranslateIfApplicable(this.mainDescription);
      }
    }
    public string SmallText
    {
      get
      {
        return this.TranslateIfApplicable(this.smallText);
      }
    }
    public string DetailedDescription
    {
      get
      {
        return this.TranslateIfApplicable(this.detailedDescription);
      }
    }
    /// <summary>
    /// Null or empty input yields an empty string; splitting on single spaces keeps empty items for
    /// repeated spaces, so the original spacing survives the join, e.g. "LANG_X  failed" keeps its
    /// double space.
    /// </summary>
    private string TranslateIfApplicable(string message)
    {
      if (string.IsNullOrEmpty(message))
      {
        return string.Empty;
      }
      // The case-insensitive check skips splitting when no key appears anywhere in the message.
      if (!message.Contains("LANG_", StringComparison.OrdinalIgnoreCase))
      {
        return message;
      }
      List<string> result = new List<string>();
      foreach (string item in message.Split(new[] { ' ' }))
      {
        string value = item;
        if (item.StartsWith("LANG_", StringComparison.OrdinalIgnoreCase))
        {
          Languages.Language.TryGetLang(item, out value);
        }
        result.Add(value);
      }
      return string.Join(" ", result);
    }
  }
}
