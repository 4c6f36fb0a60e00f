using System;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Common.Focus
{
    /// <summary>
    /// The toolbar tab to select, by focused entity type and pane view model type (ToolbarFocusHandler).
    /// </summary>
    public interface IFocusRules : IDictionary<Tuple<Type, Type>, TabType>
    {
    }
}
