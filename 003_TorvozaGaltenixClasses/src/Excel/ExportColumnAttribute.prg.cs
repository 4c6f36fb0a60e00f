/*
 * Supplies the header cells for an export column built from an ExportAttribute, tagged with a
 * module name given at construction. AddHeaderLabels appends one cell to each row array in
 * oHeaderLabels: the module name goes in the first row and the attribute name in the last.
 */
#pragma warning disable 1591, 1573, 1570, 219, 162
namespace Torvoza.Galtenix.Classes.Excel
{
using System;
using System.Runtime.InteropServices;
using Frontend.Controls.WPF.GridListView;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ExportColumnAttribute : ExportColumn
{
    private string cModuleName = "";

    public ExportColumnAttribute(ExportAttribute oAttribute, string cModuleName) : base(oAttribute)
    {
        this.cModuleName = cModuleName;
    }

    public override void AddHeaderLabels(__Array oHeaderLabels)
    {
        // With four header rows, the two middle rows get empty strings so that the attribute name
        // lands on the fourth row. Any other count writes only to rows 0 and 1.
        if (oHeaderLabels.Count == 4)
        {
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(0), this.cModuleName);
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(1), String.Empty);
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(2), String.Empty);
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(3), base.oAttribute.Name);
        }
        else
        {
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(0), this.cModuleName);
            VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(1), base.oAttribute.Name);
        }
    }
}

}
#pragma warning restore 1591
