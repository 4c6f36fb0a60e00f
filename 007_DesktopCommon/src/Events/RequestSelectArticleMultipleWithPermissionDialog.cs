using System;
using System.Collections.Generic;
using System.Windows;
using Domain;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Asks for the dialog that picks items the user holds at least MinimumPermission on,
    /// optionally limited to some items or responsibilities and with a default selection. The
    /// callback gets the chosen items when the user confirms.
    /// </summary>
    public sealed class RequestSelectArticleMultipleWithPermissionDialog
    {
        public RequestSelectArticleMultipleWithPermissionDialog(Window owner, Action<IList<Article>> callback, PermissionLevel minimumPermission,
            List<Article> limitTo = null, IEnumerable<string> limitToResponsibilities = null, IList<Article> defaultSelection = null)
        {
            Owner = owner;
            Callback = callback;
            MinimumPermission = minimumPermission;
            LimitTo = limitTo;
            LimitToResponsibilities = limitToResponsibilities;
            DefaultSelection = defaultSelection;
        }

        public Window Owner { get; }
        public Action<IList<Article>> Callback { get; }
        public PermissionLevel MinimumPermission { get; }
        public List<Article> LimitTo { get; }
        public IEnumerable<string> LimitToResponsibilities { get; }
        public IList<Article> DefaultSelection { get; }
    }
}
