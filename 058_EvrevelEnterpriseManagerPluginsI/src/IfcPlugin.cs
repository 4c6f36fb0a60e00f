/*
 * Declares two void callback delegate types, one taking an integer count.
 */
using System.Windows.Forms;

using Evrevel.Enterprise.Manager.Plugin;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    public delegate void PostProcessFunction(int count);
    public delegate void MessageCallbackFunction();
}
