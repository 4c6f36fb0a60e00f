/*
 * A menu holding a private check for installed Revit products, done by late binding. It loads
 * RevitPluginInstaller.dll from the executing assembly's folder, finds a type by name and reads
 * its property IsAnyRevitProductInstalled. A missing file returns false, and any exception from
 * reading the property is swallowed, which also gives false.
 */
using System;
using System.Windows.Forms;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan;

using Languages;
using Library;
namespace Vo.ProjectLibrary
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class galteNixMenu : _Menu
    {
        public galteNixMenu(params Vulcan.__Usual[] args) : base(args) { }

        private Boolean IsAnyRevitProductsInstalled() 
        {
            // Path to RevitPluginInstaller.dll library of the Frontend-project of galtenix
            string cPathToLib = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\\\RevitPluginInstaller.dll" ;
            if (!System.IO.File.Exists(cPathToLib)) 
            {
                return false ;
            }
            
            System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(cPathToLib) ;
            // The lookup ignores case and returns null instead of throwing. A null type makes the
            // InvokeMember call throw inside the try, so the result stays false.
            Type driftInstallerType = asm.GetType("Torvoza.Galtenix.RevitPluginInstaller", false, true) ;
            Boolean retVarTemp = false;
            try 
            {
                // The property is read with an empty argument array, and its result is unboxed to
                // Boolean.
                retVarTemp = (Boolean)driftInstallerType.InvokeMember("IsAnyRevitProductInstalled", System.Reflection.BindingFlags.GetProperty, null, driftInstallerType, (object[])System.Array.CreateInstance(typeof(object), 0)) ;
            }
            catch
            {
            }
            return retVarTemp ;
        }
    }
}
