using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;

namespace Torvoza.Galtenix.Gui.ListWindow.Combines_Galtenix
{
	/// <summary>
	/// The IfcEquipmentCheckResultWindow type
	/// </summary>
	public class IfcEquipmentCheckResultWindow : DBRecordListWindow2
	{
		public IfcEquipmentCheckResultWindow(params __Usual[] args) : base(args) { }

		/// <summary>
		/// Open the article of the selected record
		/// </summary>
		/// <param name="a">List of arguments</param>
		public virtual void ArticleMenuOpenArticle(params __Usual[] a)
		{
			// A selected record that is not an IfcEquipmentCheckResult makes this cast throw.
			var oItem = (ProjectLibrary.IFC.IfcEquipmentCheckResult)GetSelectedDBRecord();
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
				return;

			// Check results without an article open nothing.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem.oArticle)))
			{
				((global::ArticleManager)(object)oProject.ArticleManager).OpenArticle(oItem.oArticle, null);
			}
		}
	}
}
