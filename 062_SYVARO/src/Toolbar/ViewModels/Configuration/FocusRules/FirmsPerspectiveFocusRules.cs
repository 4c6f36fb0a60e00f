/*
 * Focus rules for the firms perspective: the constructor adds no (domain, view model) pairs, so
 * the dictionary starts empty.
 */
using System;
using System.Collections.Generic;

namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    using Desktop.Common.Focus;
    using Desktop.Common.Toolbar.Controls;

    public class FirmsPerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
        public FirmsPerspectiveFocusRules()
        {
        }
    }
}
