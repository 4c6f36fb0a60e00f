/*
 * Keeps the selection operators, equal, not equal and the text operators, and only switches the
 * value field to an editable combobox.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OperatorClassTextSelection : OperatorClassSelection
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public OperatorClassTextSelection(params __Usual[] a) : base()
		{
			this.nValueFieldType = Classes.ValueFieldType.EditableCombobox;
		}
	}
}
