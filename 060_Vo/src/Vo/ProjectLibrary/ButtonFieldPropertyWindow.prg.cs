#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Torvoza.Galtenix.Classes;
    using global::Domain.DynGui;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ButtonFieldPropertyWindow : FieldEditorPropWindow
    {
        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            FieldCache oFC;

            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                return false;
            }

            oFC = ((CacheAsDBRecord)oItem).FieldCache;
            // Any other GuiNumber is forced to 0 before the base editor loads it. The record is
            // changed, not just the view.
            if (oFC.GuiNumber != 0 && oFC.GuiNumber != 1)
            {
                oFC.GuiNumber = 0;
            }

            return base.Load(oItem, lForceReload);
        }
    }
}
