/*
 * Detail window base for TDB items. On close it offers to save unsaved edits or discards them by
 * reloading the item, and it refuses to save an item that is empty or deleted.
 */
using Vo.ProjectLibrary;
using Vulcan;
using VulcanRTFuncs;

public class TdbItemDetailWindow : DBItemDetailWindow
{
	public TdbItemDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

    public override __Usual QueryClose(params __Usual[] a)
    {

        if (lHasChanged)
        {

            Functions.IVarPut(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(this.Owner), "Owner")), "FAKEDRAGEVENT", true);

            // A deleted item has nothing to save, so the flag is cleared and the close goes ahead
            // without asking.
            if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)) && oItem.IsDeleted)
            {

                lHasChanged = false;
                return true;

            }

            if (Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
                this.Save();
            else if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {

                // The item is reread first, then the window is force-reloaded so its controls show
                // the stored values.
                this.oItem.Load();
                this.Load(oItem, true);

            }
            else
                Library.Functions.DebugOutput("ERROR: empty item", __Usual.op_Implicit(this));

        }

        // Closing is always allowed, whatever the user answered.
        return true;

    }

    public override bool Save(params __Usual[] a)
    {
        // The checks short-circuit, so base.Save runs only for a loaded item that is not deleted.
        return !Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)) && !oItem.IsDeleted && base.Save();
    }
}
