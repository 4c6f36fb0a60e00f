/*
 * Base options shared by common dialogs: the window that owns the dialog.
 */
using System.Windows;

namespace Desktop.Common.CommonDialogs
{
    public class CommonDialogOptions
    {
        public Window Owner { get; set; }
    }
}
