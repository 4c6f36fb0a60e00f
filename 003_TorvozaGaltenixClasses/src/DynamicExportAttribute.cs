using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	/// <summary>
	/// Export column for one dynamic field, keeping the field, its ID and the table prefix it is
	/// read from.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DynamicExportAttribute : ExportAttribute
	{
		private Domain.DynGui.FieldCache oField;

		private string cAttributeID;

		private string cTablePrefix;

		public virtual string AttributeID
		{
			get
			{
				return this.cAttributeID;
			}
		}

		public virtual string TablePrefix
		{
			get
			{
				return this.cTablePrefix;
			}
		}

		public virtual Domain.DynGui.FieldCache FieldCache
		{
			get
			{
				return this.oField;
			}
		}
	}
}
