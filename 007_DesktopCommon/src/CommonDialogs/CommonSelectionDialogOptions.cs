/*
 * Adds two hooks to the dialog options. Each receives a sequence of items: one acts on them, the
 * other returns whether OK is allowed.
 */
using System;
using System.Collections.Generic;

namespace Desktop.Common.CommonDialogs
{
    public class CommonSelectionDialogOptions<TItem> : CommonDialogOptions
    {
        public Action<IEnumerable<TItem>> OkCallback { get; set; }
        public Func<IEnumerable<TItem>, bool> CanOkCallback { get; set; }
    }
}
