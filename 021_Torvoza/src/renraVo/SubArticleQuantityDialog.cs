/*
 * Edits a sub-article occurrence: FillData fills the dialog through the base class, then sets the
 * second control to the calculate flag, and OKButton writes quantity and flag back before closing
 * with result 1.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;

namespace renraVo
{
	public class SubArticleQuantityDialog : DynamicArticleQuantityDialog
	{
		public SubArticleQuantityDialog(params Vulcan.__Usual[] args) : base(args) { }

		public override void FillData(ArticleOccurrence oAO)
		{
			SubArticleOccurrence oSAO = (SubArticleOccurrence)oAO;

			base.FillData(oAO);

			VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(aElems.__GetElement(1)), "Value", oSAO.QuantityCalculate);
		}

		public override void OKButton()
		{
			SubArticleOccurrence oSAO = (SubArticleOccurrence)this.oArticleOccurrence;
            __Array values = this.Values;

			oSAO.Quantity = (int)VulcanRTFuncs.Functions.Val((string)values.__GetElement(0));

            // Only the exact value ".F." clears the flag; any other value sets it.
            if (values.__GetElement(1) == ".F.")
            {
                oSAO.QuantityCalculate = false;
            }
            else
            {
                oSAO.QuantityCalculate = true;
            }

			this.EndDialog(1);
		}
	}
}
