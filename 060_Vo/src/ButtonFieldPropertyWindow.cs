using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// A null item is a pseudo-field and is rejected. Any GuiNum other than 0 or 1 is reset to 0 before
/// the base window loads it.
/// </summary>
public class ButtonFieldPropertyWindow : FieldEditorPropWindow
{
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        bool lRes = true;
        FieldCache fieldCache;

        // Empty(oItem) sind dann pseudo Felder
        if (oItem == null)
        {
            lRes = false;
        }
        else
        {
            fieldCache = (FieldCache)oItem;
            //only Change GuiNum when Guinum is not allready 0 or 1
            if (fieldCache.GuiNum != 0 && fieldCache.GuiNum != 1)
            {
                fieldCache.GuiNum = 0;
            }
            lRes = base.Load(oItem, lForceReload);
        }
        return lRes;
    }
}
