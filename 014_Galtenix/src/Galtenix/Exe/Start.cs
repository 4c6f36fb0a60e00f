namespace galteNix.Exe
{
    using System;
    using System.Reflection;

    /// <summary>
    /// The program's entry point, as the Vulcan compiler generates it for an application whose start
    /// function is Start(): each Vulcan library the program uses runs its init procedures first
    /// (the runtime's first), then Start() runs, and its ErrorLevel is the exit code.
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
            Functions.Start();
            return VulcanRTFuncs.Functions.ErrorLevel();
        }
    }
}
