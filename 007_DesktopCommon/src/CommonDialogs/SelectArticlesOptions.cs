/*
 * Options for an article selection dialog: a minimum permission level, restrictions to given
 * articles or responsibility strings, and an initial selection.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Common.CommonDialogs
{
    public sealed class SelectArticlesOptions : CommonSelectionDialogOptions<Article>
    {
        public PermissionLevel MinimumPermission { get; set; }
        public IEnumerable<Article> LimitTo { get; set; }
        public IEnumerable<string> LimitToResponsibilities { get; set; }
        public IEnumerable<Article> DefaultSelection { get; set; }
    }
}
