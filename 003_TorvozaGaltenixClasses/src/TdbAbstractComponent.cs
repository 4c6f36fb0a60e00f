/*
 * Abstract base for a database-backed component item that holds a description, a product name,
 * manufacturer and supplier data and NS3420 codes. Most property setters compare the new value
 * with the stored one and set lHasChanged only when they differ. Load fills the fields from one
 * query row. GetLastChanged runs a query that each subclass must supply in cLastChangedQuery.
 * GetDynData forwards field lookups to a ListWindowFieldDataManager, which has to be assigned
 * first through the write-only ListWindowFieldDataManager property.
 */
using Vulcan;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan.VO;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vo.Library;
using Functions = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class TdbAbstractComponent : DBItem
	{
		protected string cDescription = "";
		/// <summary>
		/// Parameterised SQL that subclasses must assign. GetLastChanged binds nID as its only
		/// argument and reads the columns time and username from the result.
		/// </summary>
		protected string cLastChangedQuery = "";
		/// <summary>
		/// Used by GetDynData. It can only be assigned, through the write-only
		/// ListWindowFieldDataManager property.
		/// </summary>
		protected ListWindowFieldDataManager oListWindowFieldDataManager;

		/// <summary>
		/// Manufacturer and supplier names and org numbers are filled by Load. Their setters assign
		/// directly and do not set lHasChanged, unlike the ManufacturerId and SupplierId setters.
		/// </summary>
		protected string cManufacturerName = "";
		protected string cSupplierName = "";
		protected string cManufacturerOrgNo = "";
		protected string cSupplierOrgNo = "";
		protected string cProductName = "";
		protected int nManufacturerId = 0;
		protected int nSupplierId = 0;
		protected string cAlternativeNo = "";
		protected string cNS3420Code = "";
		protected string cNS3420Text = "";
		protected string cNS3420SubText = "";
		protected int nNS3420PostNo = 0;
		protected string cNS3420Version = "";

		public TdbAbstractComponent(int nId, Project oProject) : base(nId, oProject)
		{
		}

		public virtual string Description
		{
			get
			{
				return cDescription;
			}
			set
			{
				// The flag is set only when StrEquals reports a difference, so assigning the same
				// text again leaves the item unchanged. Every other string setter here that sets
				// lHasChanged follows the same check.
				if (Functions.StrEquals(value, cDescription) == false)
				{
					cDescription = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string AlternativeNo
		{
			get
			{
				return cAlternativeNo;
			}
			set
			{
				if (Functions.StrEquals(value, cAlternativeNo) == false)
				{
					cAlternativeNo = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string NS3420SubText
		{
			get
			{
				return cNS3420SubText;
			}
			set
			{
				if (Functions.StrEquals(value, cNS3420SubText) == false)
				{
					cNS3420SubText = value;
					lHasChanged = true;
				}

			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override void GetLastChanged(params __Usual[] a)
		{
			// With no query set, only a debug message is written, and cChanged and cChangedBy keep
			// their current values.
			if (VulcanRTFuncs.Functions.Empty(cLastChangedQuery))
			{
				Functions.DebugOutput("ERROR - last changed query must be set by all subclasses");
			}
			else
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection, cLastChangedQuery, new __Array(new __Usual[] { nID }), false);
				// Only the first row is read. A failed or empty result leaves the previous change
				// information in place.
				if (((Library.CSQLQuery)oQuery).Success && ((Library.CSQLQuery)oQuery).EOF == false)
				{
					cChanged = Functions.FormatDateTimeString(((Library.CSQLQuery)oQuery).FieldGetDateTimeByName("time"));
					cChangedBy = Functions.FromDBToString(oQuery.FieldGetByName("username"));
				}
				((Library.CSQLQuery)oQuery).Close();
			}
		}

		/// <summary>
		/// Get a field from the associated listwindow (if any)
		/// </summary>
		/// <param name="cFieldId">field identifier</param>
		public virtual __Usual GetDynData(string cFieldId)
		{
			__Usual ret;
			// Wrapping the manager in __Usual lets Empty test it. When no manager is set, the
			// caller gets an empty string instead of a lookup.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListWindowFieldDataManager)))
			{
				Functions.DebugOutput("Empty listWindowFieldDataManager - either set this or overwrite this method");
				ret = "";
			}
			else
			{
				// The item itself is passed to the manager together with the field id.
				ret = oListWindowFieldDataManager.Get(cFieldId, this);
			}
			return ret;
		}

		public virtual ListWindowFieldDataManager ListWindowFieldDataManager
		{
			set
			{
				oListWindowFieldDataManager = value;
			}
		}

		public virtual int ManufacturerId
		{
			get
			{
				return nManufacturerId;
			}
			set
			{
				// Ids are compared as plain integers. For example, setting 0 on a new item does
				// not mark it changed, because the field starts at 0.
				if (value != nManufacturerId)
				{
					nManufacturerId = value;
					lHasChanged = true;
				}

			}
		}

		/// <summary>
		/// Copies one result row straight into the fields and bypasses the setters, so lHasChanged
		/// is not touched. The NS3420 fields are not read here and keep their current values. The
		/// method always returns true.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			cDescription = Functions.FromDBToString(oQuery.FieldGetByName("description"));
			cName = Functions.FromDBToString(oQuery.FieldGetByName("name"));
			nManufacturerId = Functions.FromDBToInt(oQuery.FieldGetByName("manufacturer"));
			cManufacturerName = Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"));
			cManufacturerOrgNo = Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_org_no"));
			nSupplierId = Functions.FromDBToInt(oQuery.FieldGetByName("supplier"));
			cSupplierName = Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));
			cSupplierOrgNo = Functions.FromDBToString(oQuery.FieldGetByName("supplier_org_no"));
			cProductName = Functions.FromDBToString(oQuery.FieldGetByName("product_name"));
			cAlternativeNo = Functions.FromDBToString(oQuery.FieldGetByName("alternative_no"));
			cCreatedBy = Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
			// The created timestamp is read through the CSQLQuery cast and stored as a formatted
			// string, the same way GetLastChanged stores the change time.
			cCreated = Functions.FormatDateTimeString(((Library.CSQLQuery)oQuery).FieldGetDateTimeByName("created"));
			return true;
		}

		public virtual string ManufacturerName
		{
			get
			{
				return cManufacturerName;
			}
			set
			{
				cManufacturerName = value;
			}
		}

		public virtual int NS3420PostNo
		{
			get
			{
				return nNS3420PostNo;
			}
			set
			{
				if (value != nNS3420PostNo)
				{
					nNS3420PostNo = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string ManufacturerOrgNo
		{
			get
			{
				return cManufacturerOrgNo;
			}
			set
			{
				cManufacturerOrgNo = value;
			}
		}

		public virtual string NS3420Code
		{
			get
			{
				return cNS3420Code;
			}
			set
			{
				if (Functions.StrEquals(value, cNS3420Code) == false)
				{
					cNS3420Code = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string NS3420Version
		{
			get
			{
				return cNS3420Version;
			}
			set
			{
				if (Functions.StrEquals(value, cNS3420Version) == false)
				{
					cNS3420Version = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string NS3420Text
		{
			get
			{
				return cNS3420Text;
			}
			set
			{
				if (Functions.StrEquals(value, cNS3420Text) == false)
				{
					cNS3420Text = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string ProductName
		{
			get
			{
				return cProductName;
			}
			set
			{
				if (Functions.StrEquals(value, cProductName) == false)
				{
					cProductName = value;
					lHasChanged = true;
				}

			}
		}

		public virtual int SupplierId
		{
			get
			{
				return nSupplierId;
			}
			set
			{
				if (value != nSupplierId)
				{
					nSupplierId = value;
					lHasChanged = true;
				}

			}
		}

		public virtual string SupplierName
		{
			get
			{
				return cSupplierName;
			}
			set
			{
				cSupplierName = value;
			}
		}

		public virtual string SupplierOrgNo
		{
			get
			{
				return cSupplierOrgNo;
			}
			set
			{
				cSupplierOrgNo = value;
			}
		}
	}
}
