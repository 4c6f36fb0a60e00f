/*
 * A level item for the tree's search node that cannot be loaded from a query or saved, since Load
 * and Save both return false.
 */
using System;using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using Vulcan;using Vulcan.VO;using Torvoza.Galtenix; using Torvoza.Galtenix.Language; using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;


[StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
public class SearchLevelItem : LevelItem
{
    public  override bool Load(SQLQuery oQuery)
        {
            return false;
    }
    public override bool Save()
        {
            return false;
    }
}
