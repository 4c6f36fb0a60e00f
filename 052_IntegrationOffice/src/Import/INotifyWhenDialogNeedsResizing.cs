/*
 * Raises an event when a hosting dialog should recompute its size.
 */
using System;

namespace Integration.Office.Import
{
    public interface INotifyWhenDialogNeedsResizing
    {
        event EventHandler RequestResizeDialog;
    }
}
