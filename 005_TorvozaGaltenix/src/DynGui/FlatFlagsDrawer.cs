/*
 * Draws a window's flags as a vertical stack of expanders, one per flag, inside a scrollable view.
 * A flag's groups are drawn by GroupsDrawer only when its expander first opens. The result is then
 * appended to the returned DrawerResult, passed to EnableDisablesByHandler and announced through
 * OnFlagDrawn. The DrawerResult therefore starts without flag results and grows as the user opens
 * flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.Classes;


namespace Torvoza.Galtenix.DynGui
{
    public class FlatFlagsDrawer : AbstractDynamicFlagsDrawer
    {
        #region Construction
        public FlatFlagsDrawer(WindowCache cache)
            : base(cache)
        {
        }
        #endregion

        #region Scope: Public Methods
        public override DrawerResult Draw(ContentControl window)
        {
            ScrollViewer scrollViewer = new ScrollViewer();
            window.Content = scrollViewer;
            scrollViewer.SetResourceReference(FrameworkElement.StyleProperty, "Main");
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            StackPanel stackpanel = new StackPanel();
            scrollViewer.Content = stackpanel;

            DrawerResult drawerResult = new DrawerResult(scrollViewer);

            // Each iteration has its own flagCache and isLoaded, so every expander's handler
            // builds only its own flag.
            foreach (FlagCache flagCache in this.Cache.FlagsAsArray)
            {
                Expander header = new Expander { Header = flagCache.Label };
                header.SetResourceReference(FrameworkElement.StyleProperty, "FlatFlagHeader");
                stackpanel.Children.Add(header);

                bool isLoaded = false;
                header.Expanded += (sender, args) =>
                                   {
                                       // Collapsing and reopening keeps the content already drawn
                                       // rather than building it again.
                                       if (isLoaded)
                                       {
                                           return;
                                       }
                                       isLoaded = true;
                                       // The wait cursor covers the group drawing and is reset at
                                       // the end of the handler.
                                       Mouse.OverrideCursor = Cursors.Wait;
                                       ContentControl control = new ContentControl();
                                       control.SetResourceReference(FrameworkElement.StyleProperty, "FlagContent");
                                       header.Content = control;
                                       GroupsDrawer drawer = new GroupsDrawer(flagCache);
                                       var groupResults = drawer.Draw(control);

                                       // FlagContainer is the StackPanel shared by all flags, not
                                       // this flag's expander.
                                       FlagDrawerResult flagdrawerResult = new FlagDrawerResult {Cache = flagCache, FlagContainer = stackpanel, GroupResults = groupResults};
                                       drawerResult.FlagResults.Add(flagdrawerResult);
                                       new EnableDisablesByHandler(flagdrawerResult).Attach();
                                       // Handlers of OnFlagDrawn receive the result after it is
                                       // already in FlagResults and after EnableDisablesByHandler
                                       // is attached.
                                       drawerResult.OnFlagDrawn(new FlagDrawnEventArgs(flagdrawerResult));
                                       Mouse.OverrideCursor = null;
                                   };
            }
            return drawerResult;
        }
        #endregion
    }
}
