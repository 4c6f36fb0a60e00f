using System;
using System.Collections.Generic;

namespace Infrastructure.Data
{
  public sealed class ParamDictionary : Dictionary<string, object>
  {
    /// <summary>
    /// The ordinal comparer makes keys case-sensitive, so "Id" and "ID" are separate entries.
    /// </summary>
    public ParamDictionary()
      : base(StringComparer.Ordinal)
    {
    }

    /// <summary>
    /// Adds a parameter and returns the dictionary, so parameters can be chained.
    /// </summary>
    public new ParamDictionary Add(string key, object value)
    {
      base.Add(key, value);
      return this;
    }

    public static IReadOnlyDictionary<string, object> Empty { get; } = new ParamDictionary();
  }
}
