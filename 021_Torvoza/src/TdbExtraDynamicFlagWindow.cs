/*
 * Extends the dynamic flag window for TDB components. Load turns element marking on when the
 * loaded component is not unique. Save asks the user to confirm making a changed standard
 * component derived before its flags are saved, and a "no" answer reloads the stored flags instead
 * of saving.
 */
using Vo.ProjectLibrary;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;

public class TdbExtraDynamicFlagWindow: DynamicFlagWindow
{
	public TdbExtraDynamicFlagWindow(params Vulcan.__Usual[] args) : base(args) { }
    public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
    {

        // The controls are drawn on the first load only, and lControlsDrawn keeps them from being
        // drawn twice.
        if (!this.lControlsDrawn)
            this.DrawControls();

        //Mark components that have different values for the flags
        this.MarkElements = false;
        // MarkElements is reset first, so a unique component loaded after a non-unique one is not
        // left marked. An empty manager or an item that is not a component keeps it false.
        if (!Functions.Empty(__Usual.op_Implicit(oFieldDataManager)) && Functions.IsInstanceOfUsual(__Usual.op_Implicit(oFieldDataManager.Item), "TDBCOMPONENT"))
        {

            Torvoza.Galtenix.Classes.TdbComponent oComp = (Torvoza.Galtenix.Classes.TdbComponent)oFieldDataManager.Item;
            if (!oComp.IsUnique)
                this.MarkElements = true;

        }

        return base.Load(oFieldDataManager, lForceReload);

    }

    public override bool Save(params __Usual[] a)
    {

        //Components that are standard types should be "detached" before the flags are saved
        if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oFDM)) && Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oFDM.Item), "TDBCOMPONENT"))
        {

            Torvoza.Galtenix.Classes.TdbComponent oComp = (Torvoza.Galtenix.Classes.TdbComponent)oFDM.Item;
            if (lHasChanged && oComp.IsStandard)
            {

                if (!Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED"), Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED_DESC") + "\r\n" + "\r\n" + Languages.Language.GetLang("LANG_CONFIRM_MAKE_DERIVED"), this))
                {

                    // A forced reload throws away the edits and shows the stored flags. Returning
                    // true without calling base.Save leaves them unsaved.
                    this.Load(oFDM, true);
                    return true;

                }

            }

        }

        return base.Save();

    }
}
