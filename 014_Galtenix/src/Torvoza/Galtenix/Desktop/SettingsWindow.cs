/*
 * Child WPF window that asks its ProjectWindow to refresh settings when it closes, then continues
 * the normal WpfChildWindow close (close callbacks, saving the window position and size).
 */
using Vo.Library;
using Vulcan;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Desktop
{
    public class SettingsWindow : WpfChildWindow
    {
        public SettingsWindow(params Vulcan.__Usual[] args) : base(args) { }

        protected ProjectWindow oWin;

        public override __Usual Close(params __Usual[] args)
        {
            __Usual nEvent = args.Length > 0 ? args[0] : __Usual._NIL;


            oWin.RefreshSettings();
            return base.Close(nEvent);
        }
    }
}
