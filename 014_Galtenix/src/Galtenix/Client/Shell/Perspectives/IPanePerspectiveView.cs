/*
 * View holding pane containers whose layout can be saved to and restored from an XML string;
 * LoadLayout uses the factory to create a pane for each string key, and PaneRemoved reports
 * removed panes.
 */
using System;
using System.Windows;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Galtenix.Client.Shell.Perspectives
{
    interface IPanePerspectiveView : IView
    {
        WeakEvent<PaneContainerView> PaneRemoved { get; set; }

        String SaveLayout();
        void LoadLayout(String xml, Func<String, PaneContainerView> panelFactory);

        void RemovePane(PaneContainerView pane);
        void AddPane(PaneContainerView pane);

        void Unload();
    }
}
