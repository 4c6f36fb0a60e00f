/*
 * A list window base that holds a protected bold font and a virtual hook that maps a list view row
 * to its DB record.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;

using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class AbstractTdbListWindowWithBoldSystems : AbstractTdbListWindow
{
    public AbstractTdbListWindowWithBoldSystems(params __Usual[] args) : base(args) { }

    protected Font ptrFontBold;
    /// <summary>
    /// Forwards the row straight to GetDBRecord.
    /// </summary>
    public virtual DBRecord __GetTdbItem(ListViewItem oLVI)
    {
        return GetDBRecord(oLVI);
    }
}
