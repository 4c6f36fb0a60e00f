/*
 * Declares an empty class with no fields, methods or base type of its own.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

using Vulcan.Internal;
namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class SaveButtonsController
    {
    }
}
