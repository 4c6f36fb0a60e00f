using AddIns.Frontend.WPF.Common;
using AddIns.Frontend.WPF.Panel;

namespace AddIns.Frontend.WPF.PropertyPanel
{
    /// <summary>
    /// The visibility of the host's property pane, as its open/close command and the log-in set it.
    /// </summary>
    public interface IPropertyPaneVisibilityNotifier : IPaneVisibilityNotifier
    {
    }

    /// <summary>
    /// Follows log-ins as its base does; hosts that can tell whether their pane is shown override
    /// OnContextEntryAndPaneIsShown.
    /// </summary>
    public class PropertyPaneVisibilityNotifier : PaneVisibilityNotifierBase, IPropertyPaneVisibilityNotifier
    {
        public PropertyPaneVisibilityNotifier(ILoginProvider loginProvider)
            : base(loginProvider)
        {
        }
    }
}
