/*
 * Shows an evaluation matrix as a grid with one row per criterion: an editable numeric value, a
 * read-only weight percentage and a multi-line comment. The constructor draws the grid from the
 * tender article's matrix records and keeps each row's three controls in aControls. Load then
 * points aRecords at the selected offered article's matrix and copies its values into those
 * controls by position. Save writes value and comment back to each record, stores the weighted sum
 * in EvaluationSum and notifies the owner with UPDATE. Rows are matched by index only, so the
 * offered article's matrix must have the same length and order as the one the grid was drawn from.
 */
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Languages;
using Desktop.Common.Extensions;
using Domain;
using static VulcanRTFuncs.Functions;

public class OfferedArticleEvaluationMatrixWindow : DBItemDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oTenderArticle) as the tender article's offered-articles page's Load makes it: one
	/// row per criterion of the tender article's evaluation matrix (DrawEvaluationTable), which Load fills with the
	/// values of the offered article selected.
	/// </summary>
	public OfferedArticleEvaluationMatrixWindow(params Vulcan.__Usual[] args) : base(args)
	{
		CurrentTenderArticle = args[2];
		// aControls must start empty because DrawEvaluationTable appends one entry per record, and
		// Load, Save and CalculateSum find a record's controls at that same index.
		aControls = new __Array(new __Usual[0]);
		// Until Load runs, aRecords holds the tender article's matrix, and the number of grid rows
		// comes from it.
		aRecords = ((TenderArticle)__Usual.ToObject(args[2])).EvaluationMatrix;
		DrawEvaluationTable();
	}

	protected __Array aControls;
	protected __Array aRecords;
	/// <summary>
	/// Result of the last CalculateSum, which Save copies into the offered article.
	/// </summary>
	protected __VOFloat nSum;
	protected GUIElement oComment;
	/// <summary>
	/// Set by Load. While it is empty, Save writes nothing.
	/// </summary>
	protected OfferedArticle oOfferedArticle;
	/// <summary>
	/// Title label, kept so that Load can rewrite its text with the supplier name and model number.
	/// </summary>
	protected GUIElementFixedText oGFT;
	public __Usual CurrentTenderArticle;


	/// <summary>
	/// Multiplies each row's Value control by its record's Weight and adds the products: values 4
	/// and 2 with weights 0.25 and 0.75 give 4*0.25 + 2*0.75 = 2.5. If the counts differ, it shows
	/// an error box and leaves nSum unchanged.
	/// </summary>
	[ClipperCallingConvention(new string[] { })]
	public virtual void CalculateSum(params __Usual[] a)
	{
		__VOFloat nSumL;
		int nRecs, i;

		nSumL = 0;
		nRecs = (int)ALen(this.aControls);

		if (nRecs != (int)ALen(this.aRecords))
		{
			new ErrorBox(__Usual._NIL, "There was an error during calculation. Close the window and try again").Show();
			return;
		}

		for (i = 1 ; i <= nRecs ; i++)
		{
			nSumL = (__VOFloat)((__Usual)nSumL + IVarGet(__Usual.ToObject(this.aControls.__GetElement(i - 1, 0)), "Value") * IVarGet(__Usual.ToObject(this.aRecords.__GetElement(i - 1)), "Weight"));
		}

		this.nSum = nSumL;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual BoundingBox DrawEvaluationTable(params __Usual[] a)
	{
		BoundingBox aoRect;
		DynamicGUIDrawer oGUID;
		DrawerProperties oDP;
		EvaluationMatrixRecord oEvMatRec;
		uint n, nCountRec;
		GUIElement oGES, oGEP, oGEC;

		oDP = new DrawerProperties();
		oDP.HorizontalSpacingBetweenElements = 10;
		oDP.VerticalSpacingBetweenRows = 1;
		oGUID = new DynamicGUIDrawer(Vulcan.__Usual.op_Implicit(oDP));

		// The title is drawn on its own first, and the grid is placed below the box this returns.
		this.oGFT = new GUIElementFixedText(Language.GetLang("LANG_EVALUATION_TABLE") + ": ", new Dimension(300, 20));
		oGUID.Add(Vulcan.__Usual.op_Implicit(this.oGFT));

		// Starts at x 10, y canvas height minus 10. The returned Bottom is used to place the grid
		// 10 units lower.
		aoRect = (BoundingBox)__Usual.ToObject(this.Draw(Vulcan.__Usual.op_Implicit(oGUID), new Point(10, IVarGet(__Usual.ToObject(this.CanvasArea), "height") - 10), 1, new __Array(new __Usual[] { 3 })));
		oGUID = new DynamicGUIDrawer(Vulcan.__Usual.op_Implicit(oDP));

		oGUID.Add(new __Array(new __Usual[] {
			Vulcan.__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_CRITERIA"), __Usual._NIL, __Usual._NIL, true)),
			Vulcan.__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_VALUE"), __Usual._NIL, __Usual._NIL, true)),
			Vulcan.__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_WEIGHT"), __Usual._NIL, __Usual._NIL, true)),
			__Usual.op_Implicit(new GUIElementFixedText(Language.GetLang("LANG_COMMENT"), __Usual._NIL, __Usual._NIL, true))
		}));


		nCountRec = ALen(this.aRecords);

		for (n = 1 ; n <= nCountRec ; n++)
		{
			oEvMatRec = (EvaluationMatrixRecord)__Usual.ToObject(this.aRecords.__GetElement((int)n - 1));

			oGEC = new GUIElementNumeric(5, 1);
			// Before Load, each row shows the tender article record's own value and comment.
			oGEC.DefaultVal = oEvMatRec.Value;

			oGES = new GUIElementText(new Dimension(40, 20));
			// Weight is stored as a fraction and shown as a percentage: 0.25 becomes 25, formatted
			// with the picture "99" into "25%".
			oGES.DefaultVal = Transform(oEvMatRec.Weight * 100, "99") + '%';
			oGES.SetReadOnly(true);

			oGEP = new GUIElementMultiLine(__Usual._NIL, __Usual._NIL, __Usual._NIL, Language.GetLang("LANG_PRESS_F2_FOR_EXPAND_EDITING"));
			oGEP.DefaultVal = oEvMatRec.Comment;
			// Column order is value, weight, comment (indexes 0, 1, 2 in Load and Save). The
			// criterion name label is not kept, so Load cannot change names.
			AAdd(this.aControls, new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(oGEC), Vulcan.__Usual.op_Implicit(oGES), Vulcan.__Usual.op_Implicit(oGEP) }));

			oGUID.Add(new __Array(new __Usual[] { Vulcan.__Usual.op_Implicit(new GUIElementFixedText(oEvMatRec.Name)), Vulcan.__Usual.op_Implicit(oGEC), Vulcan.__Usual.op_Implicit(oGES), Vulcan.__Usual.op_Implicit(oGEP) }));
		}

		aoRect = (BoundingBox)__Usual.ToObject(this.Draw(Vulcan.__Usual.op_Implicit(oGUID), new Point(10, aoRect.Bottom - 10), 1, new __Array(new __Usual[] { 4 })));

		((FixedText)this.oGFT.Control).TextColor = new Color(1);

		// Users whose TenderRights rank above Collaborator get a read-only grid. Load repeats this
		// check.
		if (this.oProject.User.TenderRights > UserTenderRights.Collaborator)
		{
			this.SetReadOnly(true);
		}

		return aoRect;
	}


	/// <summary>
	/// If the same item is already loaded and no reload is forced, it returns true without touching
	/// the controls.
	/// </summary>
	public override bool Load(DBRecord oItem, bool lForceReload)
	{

		if (!Empty(Vulcan.__Usual.op_Implicit(this.oItem)) && (object)this.oItem == oItem && !lForceReload)
		{
			return true;
		}

		this.oItem = oItem;
		oOfferedArticle = (OfferedArticle)oItem;

		// If there is no offered article or the user's rights are too low, the window becomes read
		// only and aRecords keeps its previous records.
		if (Empty(__Usual.op_Implicit(oOfferedArticle)) || this.oProject.User.TenderRights > UserTenderRights.Collaborator)
		{
			this.SetReadOnly(true);
			return false;
		}

		this.SetReadOnly(false);
		// From here on, aRecords is the offered article's matrix, which is what Save writes to.
		aRecords = oOfferedArticle.EvaluationMatrix;

		uint n, nCountRec = ALen(aRecords);

		for (n = 1 ; n <= nCountRec ; n++)
		{
			EvaluationMatrixRecord oRecs = (EvaluationMatrixRecord)__Usual.ToObject(aRecords.__GetElement((int)n - 1));

			GUIElement oElemVal = (GUIElement)__Usual.ToObject(aControls.__GetElement((int)n - 1, 0));
			oElemVal.Control.Value = oRecs.Value;

			GUIElement oElemWeight = (GUIElement)__Usual.ToObject(aControls.__GetElement((int)n - 1, 1));
			// Here the weight uses the picture "999", so the column shows three digits before the
			// percent sign.
			oElemWeight.Control.Value = Transform(oRecs.Weight * 100, "999") + '%';

			GUIElement oElemComment = (GUIElement)__Usual.ToObject(aControls.__GetElement((int)n - 1, 2));
			oElemComment.Control.Value = oRecs.Comment;
		}

		if (!Empty(Vulcan.__Usual.op_Implicit(this.oGFT)))
		{
			this.oGFT.Control.TextValue = Language.GetLang("LANG_EVALUATION_TABLE") + " " + oOfferedArticle.SupplierName + " " + oOfferedArticle.ModelNo;
		}

		this.oContainer.Item = oItem;
		// Cleared so that the values just loaded do not count as user edits.
		this.lHasChanged = false;

		return true;
	}

	[ClipperCallingConvention(new string[] { })]
	public override bool Save(params __Usual[] a)
	{

		// With no offered article loaded, it returns true without calling the base Save.
		if (Empty(__Usual.op_Implicit(this.oOfferedArticle)))
		{
			return true;
		}

		uint n, nCountRec = (uint)ALen(aRecords);
		for (n = 1 ; n <= nCountRec ; n++)
		{
			EvaluationMatrixRecord oRecs = (EvaluationMatrixRecord)__Usual.ToObject(aRecords.__GetElement((int)n - 1));
			// Only Value and Comment are read back. The weight control is read only and is not
			// saved.
			oRecs.Value = (__VOFloat)IVarGet(__Usual.ToObject(this.aControls.__GetElement((int)n - 1, 0)), "Value");
			oRecs.Comment = (string)IVarGet(__Usual.ToObject(this.aControls.__GetElement((int)n - 1, 2)), "Value");
			oRecs.Save();
		}

		// With no rows, the sum and the owner notification are skipped and EvaluationSum keeps its
		// old value.
		if (nCountRec != 0)
		{
			this.CalculateSum();
			this.oOfferedArticle.EvaluationSum = this.nSum;
			// The split window that owns this pane handles UPDATE by refreshing this item's row in
			// its list.
			Send(this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("UPDATE"), Vulcan.__Usual.op_Implicit(this.oItem));
		}

		return base.Save();
	}


}
