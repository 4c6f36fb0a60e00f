/*
 * Fills either the supplier or the manufacturer of a TdbComponent from a firm name, with nType
 * choosing which ID and name pair is written. A non-empty trimmed name is looked up or created as
 * a supplier record through the project, whose ID and stored name are then used. An empty name
 * sets the ID to 0 and the name to "". The import always reports success.
 */
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class TdbComponentImportFirmAttribute : ImportAttribute
	
	{
	
		
		
		
		protected TdbComponentImportFirmAttributeType nType;
		
		
		/// <summary>
		/// Any type other than SUPPLIER reports "MANUFACTURER".
		/// </summary>
		public override string AttributeStringId
		{
			get
			{
				if (nType == TdbComponentImportFirmAttributeType.SUPPLIER)
				{
					return "SUPPLIER";
				}
				else
				{
					return "MANUFACTURER";
				}
			}
		}
		public TdbComponentImportFirmAttribute(string cName, Project oProject, TdbComponentImportFirmAttributeType type) :
				base(cName, oProject)
		{
			
			nType = type;
			return;
		}
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
		{
			bool lReturn;
			string cFirm = "";
						TdbComponent oComponent;
						Supplier oSupplier;
												
												int supplierOrManufacturerId;
												
												string supplierOrManufacturerName = "";
						oComponent = (TdbComponent) oItem;
			cFirm = VulcanRTFuncs.Functions.AllTrim(global::Library.Functions.FromExcelToString(uValue));
			if (!VulcanRTFuncs.Functions.Empty(cFirm))
			{
				// Manufacturers are also resolved through GetOrCreateSupplierByName, so both roles
				// share the same firm records.
				oSupplier = oProject.GetOrCreateSupplierByName(cFirm);
				supplierOrManufacturerId = oSupplier.ID;
				supplierOrManufacturerName = oSupplier.Name;
			}
			else
			{
				supplierOrManufacturerId = 0;
				supplierOrManufacturerName = "";
			}
			if (nType == TdbComponentImportFirmAttributeType.SUPPLIER)
			{
				oComponent.SupplierId = supplierOrManufacturerId;
				oComponent.SupplierName = supplierOrManufacturerName;
			}
			else
			{
				oComponent.ManufacturerId = supplierOrManufacturerId;
				oComponent.ManufacturerName = supplierOrManufacturerName;
			}
			lReturn = true;
			return lReturn;
		}
	
	}
}

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Which firm of a component an import column fills: its manufacturer or its supplier.
	/// </summary>
	public enum TdbComponentImportFirmAttributeType
	{
		/// <summary>
		/// MANUFACTURER is the first member, so it is the enum's default value 0.
		/// </summary>
		MANUFACTURER,
		SUPPLIER
	}
}
