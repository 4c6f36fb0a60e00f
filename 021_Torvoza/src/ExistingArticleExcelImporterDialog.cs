/*
 * Imports existing articles from Excel rows and makes one new ExistingArticle for each row that is
 * not empty. BuildImportAttributes lists the columns, each tied to the property symbol it fills.
 * ImportRow hands every row to each of those attributes before it saves the item. BeforeImport
 * empties aEAImported, which then collects every item saved in the run. EndDialog raises
 * DialogClosingEvent with the result before the base dialog closes.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;
using static VulcanRTFuncs.Functions;



#pragma warning disable 1591
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ExistingArticleExcelImporterDialog : ExcelUpdaterDialog, IVulcanDialog
{
	/// <summary>
	/// Holds the items ImportRow saved in the current import, in row order. BeforeImport replaces
	/// it with an empty array, so it never carries items over from an earlier run.
	/// </summary>
	protected __Array aEAImported;

	/// <summary>
	/// Backing store for DialogClosingEvent. It is null when no handler is set, and EndDialog then
	/// skips the call.
	/// </summary>
	EventHandler<int> eDialogClosingEvent;

	[ClipperCallingConvention]
	public override bool BeforeImport(params __Usual[] args)
	{

		this.aEAImported = new __Array(new __Usual[0]);
		bool lRetVal = true;
		return lRetVal;
	}

	[ClipperCallingConvention]
	public override __Array BuildImportAttributes(params __Usual[] args)
	{
		__Array result, aAttribs;
		ArticleImportAttribute oArticleImportAttribute;
		// Cast to ExistingArticleManager because the status attribute below needs the manager's
		// Status as an extra argument.
		var oManager = (ExistingArticleManager) this.oProject.ExistingArticleManager;

		aAttribs = new __Array(new __Usual[0]);

		// Each SimpleImportAttribute pairs a translated column caption with the property symbol it
		// fills and a one-letter type code. Only the status attribute gets an extra argument.
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_EQUIPMENT_NAME"), new __Symbol("NAME"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_REG_NO"), new __Symbol("REGISTRATIONNO"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_MODEL"), new __Symbol("MODEL"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_MANUFACTURE"), new __Symbol("MANUFACTURE"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_CODE"), new __Symbol("ARTICLECODE"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIER"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_BUILDING"), new __Symbol("CURRENTBUILDING"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_CURRENT_LEVEL1"), new __Symbol("CURRENTLEVEL1"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_CURRENT_LEVEL2"), new __Symbol("CURRENTLEVEL2"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_CURRENT_ROOMNAME"), new __Symbol("CURRENTROOM"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), "S", this.oProject, oManager.Status));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_PURCHASE_DATE"), new __Symbol("PURCHASEDATE"), "D", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_PRICE"), new __Symbol("PRICE"), "P", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_TRANSFER_COST"), new __Symbol("TRANSFERCOST"), "N", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_UPGRADE_COST"), new __Symbol("UPGRADECOST"), "N", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_VALUE"), new __Symbol("VALUE"), "N", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_DIFFERENT_SPEC"), new __Symbol("DIFFERENTSPECCOMMENT"), "C", this.oProject));
		AAdd(aAttribs, new SimpleImportAttribute(Languages.Language.GetLang("LANG_COMMENT"), new __Symbol("COMMENT"), "C", this.oProject));

		// The article attribute is built first and kept in a variable because the room attribute
		// takes it as a constructor argument. It is also added to the array ahead of the room
		// attribute.
		oArticleImportAttribute = new ArticleImportAttribute(Languages.Language.GetLang("LANG_ARTICLE_NO"), new __Symbol("ARTICLE"), this.oProject);
		AAdd(aAttribs, oArticleImportAttribute);
		AAdd(aAttribs, new RoomImportAttribute(Languages.Language.GetLang("LANG_TO_ROOM_FUNC_NO"), this.oProject, oArticleImportAttribute));
		result = aAttribs;
		return result;
	}

	public override string GetCaption()
	{
		return (string) this.Caption;
	}

	public override EventHandler<int> DialogClosingEvent
	{
		get
		{
			return this.eDialogClosingEvent;
		}
		set
		{
			this.eDialogClosingEvent = value;
		}
	}

	public override bool ImportRow(__Array aRowData, __Array aAttribs)
	{
		bool lRetVal;
		var oItem = new ExistingArticle(this.oProject);
		// Stays true only if every attribute's source column in this row is empty. The item is
		// still filled by all attributes before this is checked.
		var lRowEmpty = true;
		uint nI = ALen(aAttribs);

		for(uint i = 1; i <= nI; i++)
		{
			// The loop counts from 1 while __GetElement is 0-based, hence i - 1. DataColInRow is
			// also 1-based, so column 3 reads element 2.
			var oAttrib = (ImportAttribute) __Usual.ToObject(aAttribs.__GetElement((int) i - 1));
			oAttrib.ImportData(oItem, aRowData);
			if(!Empty(aRowData.__GetElement(oAttrib.DataColInRow - 1)))
			{
				lRowEmpty = false;
			}
		}

		// A row with every column empty counts as success so the import moves on. Nothing is
		// saved, added to aEAImported or counted for it.
		if(lRowEmpty)
		{
			lRetVal = true;
			return lRetVal;
		}
		// A failed save logs an error and returns false, and the row is not counted.
		if(!oItem.Save())
		{
			this.oLogger.LogErr("Klarte ikke å lagre");
			lRetVal = false;
			return lRetVal;
		}
		AAdd(this.aEAImported, oItem);
		lRetVal = true;
		this.oLogger.IncreaseAffectedRows(1);
		return lRetVal;
	}

	[ClipperCallingConvention]
	protected override void InitializeAttributes(params __Usual[] args)
	{
	}

	public override void Focus()
	{
		SetFocus();
	}

	public override IntPtr GetHandle()
	{
		return this.Handle();
	}

	[ClipperCallingConvention("nResult")]
	public override __Usual EndDialog(params __Usual[] args)
	{
		__Usual result, nResult = default(__Usual);
		if(args != null && args.Length > 0)
			nResult = args[0];
		// With no argument, nResult keeps its default value and that is what gets converted.
		var nTmp = (int)nResult;
		if(this.eDialogClosingEvent != null)
		{
			// Listeners get the converted result before base.EndDialog runs.
			this.eDialogClosingEvent(this, nTmp);
		}
		result = base.EndDialog(nResult);
		return result;
	}

	public ExistingArticleExcelImporterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject, true)
	{
		// Sets the caption and the text used for the count of imported rows, and turns on matched
		// fields and stopping during actions.
		this.Caption = Languages.Language.GetLang("LANG_IMPORT_EXISTING_ARTICLES_FROM_EXCEL");
		this.cNumberOfRowsAffected = Languages.Language.GetLang("LANG_ARTICLES_WERE_IMPORTED");
		this.lEnableMatchedFields = true;
		this.lAllowStopDuringActions = true;
	}
}
