/*
 * Focus-rule dictionary for the documents perspective; it declares no constructor and adds no
 * pairs, so it starts empty.
 */
namespace SYVARO.Toolbar.ViewModels.Configuration.FocusRules
{
    using System;
    using System.Collections.Generic;
    using Desktop.Common.Focus;
    using Desktop.Common.Toolbar.Controls;
    using Domain;

    public class DocumentPerspectiveFocusRules :
        Dictionary<Tuple<Type, Type>, TabType>,
        IFocusRules
    {
    }
}
