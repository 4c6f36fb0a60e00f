/*
 * Two loading modes for a search tree: Lazy and Normal.
 */
namespace SYVARO.ViewModels.Search {
  public enum TreeLoadingStrategy { Lazy, Normal}
}
