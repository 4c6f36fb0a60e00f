namespace Desktop.Reports.Toolbar
{
  using System.Linq;

  using Desktop.Common.Toolbar.Controls;

  /// <summary>
  /// Base menu item provider for pdf and excel reports.
  /// </summary>
  public abstract class ReportMenuItemProviderBase : MenuItemProviderBase
  {
    /// <summary>
    /// Gets a value indicating whether this instance can be visible.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can be visible; otherwise, <c>false</c>.
    /// </value>
    public override bool CanBeVisible
    {
      get
      {
        // The menu can be visible when any of its items can be visible; an empty menu is never
        // visible.
        return this.MenuItems.Cast<IToolbarButtonViewModel>().Any(a => a.CanBeVisible);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
    /// </value>
    public override bool IsEnabled
    {
      get
      {
        // The menu is enabled when any of its items is currently visible, not when any item is
        // enabled.
        return this.MenuItems.Cast<IToolbarButtonViewModel>().Any(a => a.IsVisible);
      }
    }
  }
}
