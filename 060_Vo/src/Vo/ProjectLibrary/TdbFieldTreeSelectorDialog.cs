using Domain.DynGui;
using Vulcan;
using Vulcan.VO;
using Languages;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Picks one field of the Midafen (TDB) window cache: the field tree of the flags of a placement
	/// type (or of one flag), with OK enabled while a field is selected (050's import configuration,
	/// 021's TDB search attributes).
	/// </summary>
	public class TdbFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
	{
		/// <param name="oSelected">The field selected when the dialog opens (none when null).</param>
		public TdbFieldTreeSelectorDialog(object oOwner, Torvoza.Galtenix.Classes.Project oProject, object oSelected, string cPlacementType, string cOnlyFlagNo)
			: base(new __Usual(oOwner), __Usual._NIL, true)
		{
			this.Caption = Language.GetLang("LANG_SELECT_FIELD");
			this.Size = new Dimension(400, 500);
			this.oButtonDrawer = new OKCancelButtonDrawer(this);
			this.oFieldTreeWindow = new MidafenFieldTreeWindow(this, oProject, new Point(0, 40), this.TreeSize(), cPlacementType, cOnlyFlagNo);
			this.oFieldTreeWindow.NotifySelectionChanged = true;
			this.oFieldTreeWindow.Show();
			this.oSelectedFieldCache = oSelected as FieldCache;
			if (this.oSelectedFieldCache == null)
			{
				this.oButtonDrawer.DisableOKButton();
			}
		}
	}
}
