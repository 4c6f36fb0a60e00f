/*
 * Extends a view filter with a settable list of flag number strings.
 */
using System.Collections.Generic;
using Infrastructure.DynGUI;

namespace SYVARO.Managers {
  public interface IArticleViewFilter : IViewFilter {
    IList<string> FilteredFlagNumbers { get; set; }
  }
}
