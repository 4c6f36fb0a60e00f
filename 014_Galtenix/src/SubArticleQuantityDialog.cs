/*
 * Quantity dialog for sub-article occurrences that also edits whether the quantity is calculated.
 */
using Vulcan.VO;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;
using Usual = Vulcan.__Usual;

public class SubArticleQuantityDialog : DynamicArticleQuantityDialog
{
   public override void FillData(ArticleOccurrence oAO)
   {
      SubArticleOccurrence oSAO = (SubArticleOccurrence)oAO;
      base.FillData(oAO);
      IVarPut(Usual.ToObject(aElems[1]), "Value", oSAO.QuantityCalculate);
   }

   public override void OKButton()
   {
      SubArticleOccurrence oSAO = (SubArticleOccurrence)this.oArticleOccurrence;

      __Array aVal = Values;
      // The quantity text is converted with Val and truncated to an int.
      oSAO.Quantity = (int)Val((string)aVal[0]);
      // Only a value equal to the text ".F." clears QuantityCalculate; any other value sets it.
      if (aVal[1] == (Usual)".F.")
         oSAO.QuantityCalculate = false;
      else
         oSAO.QuantityCalculate = true;

      this.EndDialog(1);
   }
}
