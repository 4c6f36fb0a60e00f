/*
 * Abstract base windows for the restriction page of the Excel export wizards. The three Choose
 * methods open a search view window and act only when its Result is 1 and its SearchBuilderResult
 * is not empty. In that case they store the result's name, or the LANG_SET text when the name is
 * empty, together with its where-clause text under the method's own symbol through
 * SetMethodResult. GetResult hands the drawn GUI elements to the wizard. ArticleOptionWindow
 * instead records the list box item chosen under CHOOSEONLYUSEDOPTION.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Array = Vulcan.__Array;
using ReportOptionWindow = Torvoza.Galtenix.SubClasses.ReportOptionWindow;

namespace Torvoza.Galtenix.Excel
{

	public abstract class ExportOptionWindow : ReportOptionWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oFlagCache, oDrawerProperties) as the Excel wizards make their restriction
		/// page (BuildWizard shows its Header over the page).
		/// </summary>
		public ExportOptionWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Header has no setter, so this constructor is the only place where cHeader is
			// assigned.
			cHeader = Language.Language.GetLang("LANG_RESTRICTION");
		}
		protected string cHeader;
		protected string cDescription;
		protected string cDynTablePrefix;

		[ClipperCallingConvention(new string[0])]
		public override void ChooseArticleSpesefication(params Usual[] a)
		{
			ArticleExcelSearchViewWindow lArticleExcelSearchViewWindow = new ArticleExcelSearchViewWindow(this, oProject);
			lArticleExcelSearchViewWindow.Show(3);
			if (lArticleExcelSearchViewWindow.Result == 1)
			{
				SearchViewWindowResult lSearchViewWindowResult = lArticleExcelSearchViewWindow.SearchBuilderResult;
				if (!Functions.Empty(__Usual.op_Implicit(lSearchViewWindowResult)))
				{
					string lWherePart2 = lSearchViewWindowResult.WherePartAsText;
					// For example, an unnamed search with a where part stores the LANG_SET text as
					// its label and keeps the where text as the value.
					SetMethodResult(new Symbol("CHOOSEARTICLESPESEFICATION"), !Functions.Empty(lSearchViewWindowResult.Name) ? lSearchViewWindowResult.Name : Language.Language.GetLang("LANG_SET"), lWherePart2);
				}
			}
		}

		[ClipperCallingConvention(new string[0])]
		public override void ChooseRFPSpesefication(params Usual[] a)
		{
			RfpExcelSearchViewWindow lRfpExcelSearchViewWindow = new RfpExcelSearchViewWindow(this, oProject);
			lRfpExcelSearchViewWindow.Show(3);
			if (lRfpExcelSearchViewWindow.Result == 1)
			{
				SearchViewWindowResult lSearchViewWindowResult = lRfpExcelSearchViewWindow.SearchBuilderResult;
				if (!Functions.Empty(__Usual.op_Implicit(lSearchViewWindowResult)))
				{
					string lWherePart2 = lSearchViewWindowResult.WherePartAsText;
					SetMethodResult(new Symbol("CHOOSERFPSPESEFICATION"), !Functions.Empty(lSearchViewWindowResult.Name) ? lSearchViewWindowResult.Name : Language.Language.GetLang("LANG_SET"), lWherePart2);
				}
			}
		}

		[ClipperCallingConvention(new string[0])]
		public override void ChooseRoomSurfaceTreatmentSpesefication(params Usual[] a)
		{
			// Users whose RoomSurfaceTreatmentRights is above 3 get no search window, and no
			// result is stored.
			if ((int)oProject.User.RoomSurfaceTreatmentRights <= 3)
			{
				RoomSurfaceTreatmentExcelSearchViewWindow lRoomSurfaceTreatmentExcelSearchViewWindow = new RoomSurfaceTreatmentExcelSearchViewWindow(this, oProject);
				lRoomSurfaceTreatmentExcelSearchViewWindow.Show(3);
				if (lRoomSurfaceTreatmentExcelSearchViewWindow.Result == 1)
				{
					SearchViewWindowResult lSearchViewWindowResult = lRoomSurfaceTreatmentExcelSearchViewWindow.SearchBuilderResult;
					if (!Functions.Empty(__Usual.op_Implicit(lSearchViewWindowResult)))
					{
						string lWherePart2 = lSearchViewWindowResult.WherePartAsText;
						SetMethodResult(new Symbol("CHOOSEROOMSURFACETREATMENTSPESEFICATION"), !Functions.Empty(lSearchViewWindowResult.Name) ? lSearchViewWindowResult.Name : Language.Language.GetLang("LANG_SET"), lWherePart2);
					}
				}
			}
		}

		public virtual string Header
		{
			get
			{
				return cHeader;
			}
		}

		public virtual string Description
		{
			get
			{
				return cDescription;
			}
			set
			{
				cDescription = value;
			}
		}

		/// <summary>
		/// Returns AllDrawedFlatNoFixedTextGUIElements directly, with no check that the controls
		/// have been drawn.
		/// </summary>
		public virtual Array GetResult()
		{
			return AllDrawedFlatNoFixedTextGUIElements;
		}

		/// <summary>
		/// Returns null until ControlsDrawn is true. lIncludeEmpty is cast to bool and passed on to
		/// select which elements are included.
		/// </summary>
		public virtual Array GetResult(Usual lIncludeEmpty)
		{
			Array aResult = null;
			if (ControlsDrawn)
			{
				aResult =GUIElementCollection.GetGUIElementsFlatNoFixedText((bool)lIncludeEmpty);
			}
			return aResult;
		}
	}

	public abstract class DynamicGuiData2ExcelOptionWindow : ExportOptionWindow
	{
		/// <summary>
		/// Wraps all four arguments as Usual for the params-based base constructor.
		/// ArticleOptionWindow passes null for the flag cache and the drawer properties.
		/// </summary>
		public DynamicGuiData2ExcelOptionWindow(Window oOwner, Project oProject, FlagCache oFlagCache, TabWindowDrawerProperties oTabWindowDrawerProperties) : base(oOwner, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oFlagCache), __Usual.op_Implicit(oTabWindowDrawerProperties))
		{
		}
	}

	public class ArticleOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		// The wizard's form (Article2ExcelWizard: new ArticleOptionWindow(this, oProject)), as the other option windows.
		public ArticleOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }

		[ClipperCallingConvention(new string[]
		{
			"oControlEvent"
		})]
		public override Usual ListBoxSelect(params Usual[] a)
		{
			Usual uControlEvent = default;
			if (a != null && a.Length > 0)
			{
				uControlEvent = a[0];
			}
			string cItem = "";
			// The base handler runs first, and then the current item is stored as both the display
			// text and the value.
			base.ListBoxSelect(uControlEvent);
			ControlEvent oControlEvent = (ControlEvent)Usual.ToObject(uControlEvent);
			// The cast assumes the event's control is a ComboBox.
			cItem = (string)((ListBox)(ComboBox)(object)oControlEvent.Control).CurrentItem;
			SetMethodResult(new Symbol("CHOOSEONLYUSEDOPTION"), cItem, cItem);
			return Usual._NIL;
		}
	}
}
