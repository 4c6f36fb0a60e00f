/*
 * Focus rules for the rooms perspective; the class declares no entries, so the map starts empty.
 */
using System;
using System.Collections.Generic;
using Domain;

namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    using Desktop.Common.Focus;
    using Desktop.Common.Toolbar.Controls;

    public class RoomsPerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
    }
}
