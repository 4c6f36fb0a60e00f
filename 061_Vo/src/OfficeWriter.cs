/*
 * Declares an abstract base for writers, whose subclasses implement Start, FillGeneratedInfo and
 * Show and may use a protected flag that starts as false.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Microsoft.Office.Interop.Word;
using System.Runtime.InteropServices;
using Microsoft.Win32;


/// <summary>
/// The OfficeWriter CLASS.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class OfficeWriter {
    /// <summary>
    /// @type logic
    /// </summary>
	protected bool lGeneratedInfoFilled = false;
    public abstract void FillGeneratedInfo(string cName, string cConstructorName);
    public abstract void Show();
    public abstract bool Start();
}
