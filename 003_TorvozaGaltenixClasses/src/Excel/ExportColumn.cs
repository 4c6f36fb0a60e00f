/*
 * An abstract export column that wraps an ExportAttribute and exposes that attribute's format type
 * as the column format. Subclasses implement AddHeaderLabels, which receives the header label
 * array.
 */
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes.Excel
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class ExportColumn
	
	{
	
		
		public ExportColumn(ExportAttribute oAttribute)
		{
			
			this.oAttribute = oAttribute;
			return;
		}
		public string ColumnFormat
		{
			get
			{
				return oAttribute.FormatType;
			}
		}
		public ExportAttribute ExportAttribute
		{
			get
			{
				return oAttribute;
			}
		}
		public abstract void AddHeaderLabels(__Array oHeaderLabels);
	
		
		
		
		
		protected ExportAttribute oAttribute;
	
	}
}
