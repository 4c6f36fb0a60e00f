/*
 * A component linking dialog view that exposes a Closed event.
 */
using System;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    public interface IComponentLinkingDialogView : IView
    {
        event EventHandler Closed;
    }
}
