/*
 * A single static method whose sole work is calling Functions.InitSettings.
 */
using System.Runtime.CompilerServices;

#pragma warning disable 1591

/// <summary>Class Module1</summary>
internal class Module1
{
    /// <summary>
    /// SpecialName flags this method as special to compilers and tools.
    /// </summary>
    [SpecialName()]
    public static void RunInitProcs()
    {
        global::VulcanRTFuncs.Functions.InitSettings();
    }
}
