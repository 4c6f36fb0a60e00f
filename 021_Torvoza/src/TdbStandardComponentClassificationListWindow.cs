/*
 * Lists and edits the classifications of one standard component. Load binds the list to a
 * TdbStandardComponent's Classifications or empties it, and it sets oStdComp, which AddMenuCommand
 * needs. AddMenuCommand lets the user pick component types and saves one
 * TdbStandardComponentClassification per pick under that component's ID. Remove is skipped for
 * users whose TdbRights exceed 2.
 */
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using RuntimeFunctions = VulcanRTFuncs.Functions;
using LibraryFunctions = Library.Functions;

public class TdbStandardComponentClassificationListWindow : DBRecordListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as TdbStandardComponentTabWindow makes its CLASSIFICATION page: the standard
	/// component's types (Load), by type, function, application and examples as the type chooser lists them.
	/// </summary>
	public TdbStandardComponentClassificationListWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// These field names pair by position with the captions and widths below, so all three
		// arrays must keep the same length and order.
		aListViewColumFields = new __Array(new __Usual[] { "Classification", "ClassificationName", "Example", "Synonyms" });
		aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_TYPE"), Languages.Language.GetLang("LANG_TFM_FUNCTION"),
			Languages.Language.GetLang("LANG_PROFESSION_APPLICATION"), Languages.Language.GetLang("LANG_EXAMPLES") });
		aListViewColumWidth = new __Array(new __Usual[] { 5, 15, 35, 30 });
		BuildListView();
	}

    private const int OkButton = 1;
    private const int ShowCentered = 3;

    protected TdbStandardComponent oStdComp;

    public virtual void AddMenuCommand(params __Usual[] arguments)
    {
        TdbComponentClassificationRecord oClassification;
        if (oStdComp == null || oStdComp.IsDeleted)
        {
            return;
        }
        // A new component is saved first, so it exists before its ID is copied into each
        // classification.
        if (oStdComp.IsNew)
        {
            oStdComp.Save();
        }
        TdbChooseComponentTypeForStdComponentDialog oWindow = new TdbChooseComponentTypeForStdComponentDialog(new __Usual(this), new __Usual(oProject));
        oWindow.Show((__Usual)ShowCentered);
        if (oWindow.Result == (__Usual)OkButton)
        {
            __Array oItems = oWindow.SelectedItems;
            uint itemCount = RuntimeFunctions.ALen(oItems);
            // ALen gives the element count, while __GetElement is 0-based, hence uiSelect - 1. For
            // example, three picks read elements 0, 1 and 2.
            for (uint uiSelect = 1; uiSelect <= itemCount; uiSelect++)
            {
                oClassification = (TdbComponentClassificationRecord)__Usual.ToObject(oItems.__GetElement((int)uiSelect - 1));
                TdbStandardComponentClassification oStdCompClassification = new TdbStandardComponentClassification(0, oProject);
                oStdCompClassification.LoadFromClassificationRecord(oClassification);
                oStdCompClassification.StandardComponentId = oStdComp.ID;
                // Only classifications that saved are added to the list; a failed save is skipped
                // without notice.
                if (oStdCompClassification.Save())
                {
                    base.Add(oStdCompClassification);
                }
            }
        }
    }

    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        if (oItem == null)
        {
            // A null item clears both the list and oStdComp, so a later AddMenuCommand returns at
            // once.
            Items = new __Array(new __Usual[0]);
            oStdComp = null;
            return true;
        }
        if (!(oItem is TdbStandardComponent))
        {
            LibraryFunctions.DebugOutput("ERROR: not a TdbStandardComponent!", new __Usual(oItem));
            oStdComp = null;
            return false;
        }
        oStdComp = (TdbStandardComponent)oItem;
        Items = oStdComp.Classifications;
        return true;
    }

    public override bool Remove(DBRecord oDBRecord)
    {
        // Rights above 2 return true without removing anything. For example, rights 3 returns true
        // and base.Remove is never called.
        if ((int)oProject.User.TdbRights > 2)
        {
            return true;
        }
        return base.Remove(oDBRecord);
    }
}
