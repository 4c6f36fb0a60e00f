/*
 * Decides how a derived field value is saved when its delete path is requested. A value that is
 * not derived is deleted normally. A value still taken from the standard is inserted instead. A
 * value that matches its standard value is deleted only when the rules allow it, and every other
 * value is updated. Revert stays abstract for each concrete kind.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;

using System.Runtime.InteropServices;
using Library = Vo.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public abstract class DynamicDerivedFieldData:DynamicDerivedFieldDataCommon {
    public abstract override void Revert() ;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    protected override   QueryInfo  GetSaveDelete( params __Usual[] argList) {
        QueryInfo retVal;     
        if (!lIsDerived) {
            retVal  = base.GetSaveDelete(new __Usual[]{});
        } else if (lDataIsFromStandard) {
            retVal  = GetSaveInsert(new __Usual[]{});
        } else if ((uVal == uStdVal || (VulcanRTFuncs.Functions.Empty(uVal) && VulcanRTFuncs.Functions.Empty(uStdVal))) && (lDoDeleteIfDataEqualsStdData || VulcanRTFuncs.Functions.Empty(uStdVal))) {
            retVal  = base.GetSaveDelete(new __Usual[]{});
        } else {
            retVal  = GetSaveUpdate(new __Usual[]{});
        }
        return retVal;
    }

    public DynamicDerivedFieldData(SQLQuery oQuery, Project oProject, DBItem oItem, Domain.DynGui.WindowCache oWindowCache):base(oQuery, oProject, oItem, oWindowCache) {
    }
    public DynamicDerivedFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
}

}
