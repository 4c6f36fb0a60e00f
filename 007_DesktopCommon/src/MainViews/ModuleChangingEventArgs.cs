using System;

namespace Desktop.Common.MainViews
{
    /// <summary>
    ///     Gets passed as event argument when the Main View is about to change.
    /// </summary>
    public class ModuleChangingEventArgs : ModuleChangedEventArgs
    {
        public ModuleChangingEventArgs(IModule oldModule, IModule newModule) : base(oldModule, newModule)
        {
            // Handlers set Cancel to true to stop the switch; it starts false so the change
            // proceeds unless someone vetoes.
            Cancel = false;
        }

        public bool Cancel { get; set; }
    }

    /// <summary>
    ///     Gets passed as event argument when the Main View has changed.
    /// </summary>
    public class ModuleChangedEventArgs : EventArgs
    {
        public ModuleChangedEventArgs(IModule oldModule, IModule newModule)
        {
            OldModule = oldModule;
            NewModule = newModule;
        }

        public IModule NewModule { get; }

        public IModule OldModule { get; }
    }
}
