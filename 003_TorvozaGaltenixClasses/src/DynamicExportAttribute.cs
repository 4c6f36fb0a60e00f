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

		/// <summary>
		/// The field's column of the flattened dynamic-data table (alias d of the exporters'
		/// combined query), named by the table prefix and the field id, so fields of several
		/// exporters sharing one export stay apart; type 3 keeps it out of the item query.
		/// </summary>
		public DynamicExportAttribute(Domain.DynGui.FieldCache oField, string cTablePrefix)
			: base("d." + cTablePrefix + oField.No, cTablePrefix + oField.No, oField.LabelWithPostfix, 4, 3, Infrastructure.FieldDataTypeHelper.GetFieldDatabaseValue(oField.Type))
		{
			this.oField = oField;
			this.cAttributeID = oField.No;
			this.cTablePrefix = cTablePrefix;
		}
	}
}
