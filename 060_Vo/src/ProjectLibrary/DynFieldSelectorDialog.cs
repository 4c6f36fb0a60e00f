/*
 * Abstract resizable dialog in which the user picks fields from a selection window that subclasses
 * supply through CreateSelectionWindow. Ok gathers the picked fields into a new array and closes
 * with result 1 when any were picked. With none picked it asks whether to abort, closing with 0 on
 * yes and staying open on no. Cancel closes with 0, and SelectedFields returns the array filled by
 * the latest Ok.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;


namespace ProjectLibrary
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class DynFieldSelectorDialog : ResizableDialog 
	{
		protected Project oProject = default;
		/// <summary>
		/// Must be assigned before Ok runs.
		/// </summary>
		protected DynamicGUIElemsTreeSelectionWindow oFieldDialog = default;
		protected __Array aSelectedFields = default;

		
		protected abstract override DynamicGUIElemsTreeSelectionWindow CreateSelectionWindow();

		
		[Vulcan.Internal.ClipperCallingConvention(new string[] {})] 
		public override void Cancel(params Vulcan.__Usual[] a)
		{
			
			this.EndDialog(new Vulcan.__Usual[]{0});
			
			return ;
		}

		
		[Vulcan.Internal.ClipperCallingConvention(new string[] {})] 
		public override void Ok(params Vulcan.__Usual[] a)
		{
			
			// A fresh array on each Ok keeps fields from an earlier attempt out of the result.
			this.aSelectedFields = new Vulcan.__Array(new Vulcan.__Usual[]{});
			this.oFieldDialog.GetSelectedFields(this.aSelectedFields, null);
			if (VulcanRTFuncs.Functions.ALen(this.aSelectedFields) != 0)
			{
				this.EndDialog(new Vulcan.__Usual[]{1});
			}
			else
			{
				if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT"), (Vulcan.VO.Window) this))
				{
					this.EndDialog(new Vulcan.__Usual[]{0});
				}
			}

		
		}

		
		public override __Array SelectedFields
		{
			get
			{
				
				return this.aSelectedFields;
			}
		}
	}
}
