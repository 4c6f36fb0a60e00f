/*
 * A modal dialog for editing the quantity of one ArticleOccurrence. FillData must run before
 * OKButton, because it stores the occurrence that OKButton writes the edited value back to.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes
{
	public class DynamicArticleQuantityDialog : Vo.Library._DialogWindow
	{
		public DynamicArticleQuantityDialog(params Vulcan.__Usual[] args) : base(args) { }

		// Fields
		protected ArticleOccurrence oArticleOccurrence;
		
		protected Project oProject;
		
		// Methods
		public virtual void FillData(ArticleOccurrence oAO)
		{
			oProject = oAO.@Item.@Project;
			oArticleOccurrence = oAO;
			// The quantity is shown as text in the dialog's single value slot.
			this.Values = new __Array(new __Usual[1] { (__Usual) VulcanRTFuncs.Functions.AsString(oArticleOccurrence.@Quantity) });
		}
		public override void OKButton()
		{
			__Array aVal = this.Values;
			// Val parses the text and the int cast drops any fraction, so "3.7" is stored as 3.
			oArticleOccurrence.@Quantity = (int) VulcanRTFuncs.Functions.Val((string)(aVal.__GetElement(0)));
			this.EndDialog(new __Usual[1] { (__Usual)1 });
		}
	}
}
