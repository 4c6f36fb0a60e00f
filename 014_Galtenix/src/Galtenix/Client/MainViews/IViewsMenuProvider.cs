/*
 * Supplies toolbar buttons and custom button groups for a views menu; CanProvideFor says which
 * module types it serves, and IsDefault marks the default provider.
 */
using System.Collections.Generic;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Toolbar.Controls;
using Frontend.WPF.View;

namespace Galtenix.Client.MainViews
{
    public interface IViewsMenuProvider
    {
        IEnumerable<IToolbarButtonViewModel> Buttons { get; }
        bool IsDefault { get; }
        IEnumerable<ICustomButtonGroup> CustomButtonGroups { get; }
        bool CanProvideFor(ModuleType type);
    }
}
