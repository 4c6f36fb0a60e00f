/*
 * Focus rules for the companies perspective: a map from a pair of types to a TabType that declares
 * no entries and so starts empty.
 */
using Desktop.Common.Toolbar.Controls;
using System;
using System.Collections.Generic;
using Desktop.Common.Focus;

namespace Galtenix.Client.MainViews.Firms
{
    class FirmsPerspectiveFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
    {
    }
}
