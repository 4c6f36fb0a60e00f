using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	// IfcRuleCheckerWindow
	/// Contains TreeView with a ContextMenu to add new rule checks. Contains Result
	/// and parameter windows.
	public class IfcRuleCheckerWindow : FixedSplitWindow
	{
		protected Project oProject;
		protected IfcRuleCheckParameterDialog oParameterWindow;
		protected IfcRuleResultWindow oResultWin;
		protected IfcPropertiesListFloatWindow oPropertyWin;

		/// New item has been selected.
		[ClipperCallingConvention(new string[] { "oTVEvent" })]
		public override __Usual TreeViewSelectionChanged(params __Usual[] a)
		{
			__Usual oEvent = default(__Usual);
			// The event argument is optional; when none is passed, oEvent keeps its default value.
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}

			__Usual oTreeState = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "NewTreeViewItem");
			TreeViewItem oTreeItem = (TreeViewItem)__Usual.ToObject(oTreeState);
			// Only a RuleModule node opens a parameter pane; other nodes keep the pane that is
			// already shown.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTreeItem.Value, "RULEMODULE"))
			{
				// A new dialog is built on each selection and put in pane 2, taking the place of
				// the previous one there.
				oParameterWindow = new IfcRuleCheckParameterDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject), oTreeItem.Value, __Usual.op_Implicit(oResultWin));
				SetPaneClient(oParameterWindow, 2);
				oParameterWindow.Show();
			}

			return __Usual._NIL;
		}
		
	} // class
}
//end namespace
