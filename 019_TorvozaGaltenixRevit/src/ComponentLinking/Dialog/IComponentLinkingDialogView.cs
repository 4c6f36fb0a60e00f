/*
 * Dialog view contract that adds a Closed event to the base view.
 */
namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
    using System;
    using Frontend.WPF.View;

    public interface IComponentLinkingDialogView : IView
    {
        event EventHandler Closed;
    }
}
