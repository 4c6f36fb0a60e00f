namespace galteNix.Exe
{
    using System;
    using System.Reflection;

    /// <summary>
    /// The program's entry point: each Vulcan library the program uses runs its init procedures first
    /// (the runtime's first), as the Vulcan compiler generates it, then the client's WPF application
    /// (Galtenix.Client.App, its markup App.xaml) runs: its OnStartup runs App.Start (bootstrapper,
    /// log-in, main window). Functions.Start is the older start. The ErrorLevel is the exit code.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            foreach (Type t in new[] { typeof(VulcanRTFuncs.Functions), typeof(VulcanVOGUIClasses.Functions), typeof(EvmeTro.Functions), typeof(EvmeTro_Control.Functions) })
            {
                foreach (Type module in new[] { t.Assembly.GetType("Module1"), t.Assembly.GetType("Module") })
                {
                    module?.GetMethod("RunInitProcs", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
                }
            }
            var app = new Galtenix.Client.App();
            app.InitializeComponent();
            app.Run();
            return VulcanRTFuncs.Functions.ErrorLevel();
        }
    }
}
