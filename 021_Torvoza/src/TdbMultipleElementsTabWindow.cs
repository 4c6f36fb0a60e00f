/*
 * Tab window for editing several selected components and systems at once, with one detail page.
 * LoadMultiple counts the editable items of each kind and writes both counts into the heading. It
 * sets the window read-only with the fixed icon when none are editable, then passes the whole
 * array on to the detail dialog.
 */
using Vo.ProjectLibrary;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

public class TdbMultipleElementsTabWindow : TdbTabWindow
{
	/// <summary>
	/// VO's Init(oTdbViewWindow, oProject): one page, the dialog that edits the selected components and systems
	/// together (LoadMultiple).
	/// </summary>
	public TdbMultipleElementsTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		oDetailWin = new TdbEditMultipleElementsDetailDialog(this, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oTdbViewWindow));
		oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), oDetailWin, 0);
	}

    protected bool lFirstShow;
    protected TdbEditMultipleElementsDetailDialog oDetailWin;

    public virtual void LoadMultiple(__Array aElems)
    {

        uint i;
        uint len = Functions.ALen(aElems);

        TdbComponent oComponent;
        TdbSystem oSystem;

        uint lComponentEditable = 0, lSystemEditable = 0;

        // The VO array is walked with a 1-based counter, so each element is read at i - 1.
        // Elements that are neither components nor systems are skipped.
        for (i = 1; i <= len; i++)
        {

            if (Functions.IsInstanceOfUsual(aElems.__GetElement((int)i - 1), "TDBCOMPONENT"))
            {

                oComponent = (TdbComponent)__Usual.ToObject(aElems.__GetElement((int)i - 1));
                if (oComponent.Editable)
                    lComponentEditable++;

            }
            else if (Functions.IsInstanceOfUsual(aElems.__GetElement((int)i - 1), "TDBSYSTEM"))
            {

                oSystem = (TdbSystem)__Usual.ToObject(aElems.__GetElement((int)i - 1));
                if (oSystem.Editable)
                    lSystemEditable++;

            }

        }

        // For example, two editable components and one editable system put 2 and 1 in brackets
        // after the heading text.
        this.oHeading.TextValue = Languages.Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS") + " (" + Functions.AsString(lComponentEditable) + " " + Languages.Language.GetLang("LANG_COMPONENTS") + " " + Functions.AsString(lSystemEditable) + " " + Languages.Language.GetLang("LANG_SYSTEMS") + ")";

        // An empty array, or one with only locked items, leaves both counts at zero and makes the
        // window read-only.
        if (lComponentEditable != 0 || lSystemEditable != 0)
        {
            
            this.SetReadOnly(false);
            this.oFixedIcon.Hide();

        }
        else
        {
            
            this.SetReadOnly(true);
            this.oFixedIcon.Show();

        }

        this.oDetailWin.LoadMultiple(aElems);

    }

    /// <summary>
    /// This override is empty, so no single-item heading is set here; the heading comes only from
    /// LoadMultiple.
    /// </summary>
    public override void LoadHeading(DBItem oItem)
    {
    }
}
