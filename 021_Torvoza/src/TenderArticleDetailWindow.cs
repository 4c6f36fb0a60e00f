/*
 * Builds a tender article's detail page. A DynamicGUIDrawer lays out label and control rows, and
 * each control is bound through oContainer to an item property named by a symbol, which is how the
 * loaded article's values reach the controls. A button at the end starts the dialog that changes
 * the article's evaluation matrix.
 */
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Domain;
using static VulcanRTFuncs.Functions;
using ChangeEvaluationMatrixDialogStarter = renraVo.ChangeEvaluationMatrixDialogStarter;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleDetailWindow : DBItemDetailWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as the tender article's view window makes its DETAILS page: the tender article's
	/// number (shown only) and the fields its Save writes (name, lifetime and its comment, evaluation note, progress
	/// and conclusion), bound to the article Load gives, and the button that changes its evaluation matrix.
	/// </summary>
	public TenderArticleDetailWindow(params Vulcan.__Usual[] args) : base(args)
	{
		Vo.ProjectLibrary.DynamicGUIDrawer oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer();
		// Bound read only, so the article number is shown but never written back.
		oDrawer.Add(Languages.Language.GetLang("LANG_ARTICLE_NO"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ARTICLENUMBER")));
		oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_LIFETIME_COST") + " (" + Languages.Language.GetLang("LANG_YEAR") + ")", oContainer.bind(__Usual.op_Implicit(new GUIElementNumeric(3, 0)), new __Symbol("VALUE"), new __Symbol("LIFETIME")));
		oDrawer.Add(Languages.Language.GetLang("LANG_LIFETIME_COST") + " " + Languages.Language.GetLang("LANG_COMMENT").ToLower(), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("LIFETIMECOMMENT")));
		oDrawer.Add(Languages.Language.GetLang("LANG_EVALUATION"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("EVALUATIONNOTE")));
		oDrawer.Add(Languages.Language.GetLang("LANG_PROGRESS"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("PROGRESSCOMMENT")));
		oDrawer.Add(Languages.Language.GetLang("LANG_CONCLUSION"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("CONCLUSION")));
		// The button's string is the same as the name of the ChangeEvaluationMatrix method below.
		oDrawer.Add("", new GUIElementButton("ChangeEvaluationMatrix", 3, Languages.Language.GetLang("LANG_EVALUATION_TABLE"), "", new Vulcan.VO.Dimension(140, 20)));
		// Drawing starts at x 10, y canvas height minus 10, the same start point the evaluation
		// pane uses.
		Draw(__Usual.op_Implicit(oDrawer), new Vulcan.VO.Point(10, CanvasArea.Height - 10));
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void ChangeEvaluationMatrix(params __Usual[] a)
	{
		// Until an article is loaded, the button does nothing.
		if (!Empty(Vulcan.__Usual.op_Implicit(this.oItem)))
		{
			var matrixStarter = new ChangeEvaluationMatrixDialogStarter();
			matrixStarter.Start(this.oProject, this.oItem);
		}
	}
}
