#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Torvoza.Galtenix.Classes;
    using global::Domain.DynGui;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DescFieldPropertyWindow : FieldEditorPropWindow
    {
        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            FieldCache oFC;

            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                return false;
            }

            oFC = ((CacheAsDBRecord)oItem).FieldCache;
            // Unlike the button editor, an out-of-range GuiNumber is reset to 1.
            if (oFC.GuiNumber != 1 && oFC.GuiNumber != 0)
            {
                oFC.GuiNumber = 1;
            }

            return base.Load(oItem, lForceReload);
        }
    }
}
