/*
 * Abstract Excel export options window that keeps its header and description in protected fields
 * for subclasses to fill. The two chooser methods open a search window modally and store its where
 * clause, together with a display name, as the result for their own method symbol. GetResult
 * returns the window's GUI elements, leaving out fixed text.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Languages;

namespace Torvoza.Galtenix.Excel
{
    using Language = Languages.Language;
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public abstract class ExportOptionWindow : global::ReportOptionWindow
  {
    #region Attributes

    protected string cHeader;
    protected string cDescription;
    protected string cDynTablePrefix;
    #endregion

    #region Properties

    #endregion

    #region Methods
    [ClipperCallingConvention(new string[] { })]
    public override void ChooseArticleSpesefication(params  __Usual[] a)
    {
      string cMethod = "";
      global::ArticleExcelSearchViewWindow oWin = new global::ArticleExcelSearchViewWindow(this, oProject);
      oWin.Show(3);

      // The where clause is stored only when the window returns 1 with a non-empty result; a blank
      // result name is shown as the localized LANG_SET text.
      if (oWin.Result == 1)
      {
        SearchViewWindowResult result = oWin.SearchBuilderResult;
        if (!Functions.Empty(result))
        {
          cMethod = result.WherePartAsText;
          this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), Functions.Empty(result.Name) ? Language.GetLang("LANG_SET") : result.Name, cMethod);
        }
      }
    }

    public override string Description
    {
      get
      {
        string Retval = cDescription;
        return Retval;
      }
      set
      {
        cDescription = value;
      }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void ChooseRFPSpesefication(params  __Usual[] a)
    {
      string cMethod = "";
      global::RfpExcelSearchViewWindow oWin = new global::RfpExcelSearchViewWindow(this, oProject);
      oWin.Show(3);
      // Same flow as the article chooser, but with the RFP search window and under the
      // CHOOSERFPSPESEFICATION symbol.
      if (oWin.Result == 1)
      {
        SearchViewWindowResult result = oWin.SearchBuilderResult;
        if (!Functions.Empty(result))
        {
          cMethod = result.WherePartAsText;
          this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), Functions.Empty(result.Name) ? Language.GetLang("LANG_SET") : result.Name, cMethod);
        }
      }
    }

    /// <summary>
    /// This property has no setter, so subclasses set cHeader directly.
    /// </summary>
    public override string Header
    {
      get
      {
        string Retval = cHeader;
        return Retval;
      }
    }

    public override __Array GetResult()
    {
      __Array Retval = this.AllDrawedFlatNoFixedTextGUIElements;
      return Retval;
    }

    public override __Array GetResult(__Usual lIncludeEmpty)
    {
      __Array Retval;
      // Until the controls are drawn, the result is null; lIncludeEmpty is cast to bool and passed
      // to the element collection.
      if (this.ControlsDrawn)
      {
        Retval = GUIElementCollection.GetGUIElementsFlatNoFixedText((bool)lIncludeEmpty);
      }
      else
      {
        Retval = null;
      }
      return Retval;
    }
    #endregion
  }
}
