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

    public static IReadOnlyDictionary<string, object> Empty { get; } = new ParamDictionary();
  }
}
