/*
 * Shows one module as a sidebar button, with the title, tooltip and icon read from the module each
 * time they are asked for.
 */
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.Misc;
using System.Windows.Input;

namespace Galtenix.Client.Shell
{
    internal class SidebarButtonViewModel 
    {
        public SidebarButtonViewModel(IModule module, ICommand command)
        {
            Module = module;
            Command = command;
        }

        public string Title => Module.Title;
        /// <summary>
        /// For example, a module titled Home gets the tooltip "Home (" plus the key text from
        /// KeybindingTools plus ")".
        /// </summary>
        public string ToolTipTitle => Module.Title + " (" + KeybindingTools.ToString(Module.KeybindingKey, Module.KeybindingModifiers) + ")";
        public string IconResourceName => Module.IconResourceName;
        public ICommand Command { get; }
        public IModule Module { get; }
    }
}
