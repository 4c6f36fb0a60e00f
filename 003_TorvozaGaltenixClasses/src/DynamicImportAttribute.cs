/*
 * Imports one value into a dynamic field of an item. The field is identified by its flag, group,
 * element and field numbers, all taken from a FieldCache. Field data is read and created through a
 * FieldDataManager, which must already be bound to the same item the import passes in, or
 * DoImportData throws. The field type selects a validation code, rich text is converted to HTML,
 * and numeric strings are parsed to doubles. The value is then written together with the unit
 * arguments. Label and AttributeStringId describe the column from the same flag, group, element
 * and field chain.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DynamicImportAttribute : ImportAttribute
	{
		// Properties
		
		public virtual Domain.DynGui.FieldCache FieldCache
		{
			get
			{
				return oField;
			}
		}
		public virtual string FlagName
		{
			get
			{
				return oField.GroupElement.Group.Flag.Name;
			}
		}
		public virtual string FlagNo
		{
			get
			{
				return oField.GroupElement.Group.Flag.No;
			}
		}
		/// <summary>
		/// Each part is trimmed and has its colons removed, and the parts are joined with " - ".
		/// The field label is added only together with a non-empty element label. Example: flag
		/// "Size:", group "", element "Door", field "Width" gives "SIZE - DOOR - WIDTH".
		/// </summary>
		public override string Label
		{
			get
			{
				string cLabel = "";
				string cFlagLabel = "";
				string cGroupLabel = "";
				string cElementLabel = "";
				string cFieldLabel = "";
				cFlagLabel = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(((Domain.DynGui.DynDataCache)oField.GroupElement.Group.Flag).Label), ":", "");
				cGroupLabel = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(((Domain.DynGui.DynDataCache)oField.GroupElement.Group).Label), ":", "");
				cElementLabel = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(((Domain.DynGui.DynDataCache)oField.GroupElement).Label), ":", "");
				cFieldLabel = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AllTrim(oField.LabelWithPostfix), ":", "");
				cLabel = cFlagLabel;
				if (!VulcanRTFuncs.Functions.Empty(cGroupLabel))
				{
					if (!VulcanRTFuncs.Functions.Empty(cLabel))
					{
						cLabel += " - ";
					}
					cLabel += cGroupLabel;
				}
				if (!VulcanRTFuncs.Functions.Empty(cElementLabel))
				{
					if (!VulcanRTFuncs.Functions.Empty(cLabel))
					{
						cLabel += " - ";
					}
					cLabel += cElementLabel + " - " + cFieldLabel;
				}
				return cLabel.ToUpper();
			}
		}
		/// <summary>
		/// Example: flag 1, group 2, element 3, field 4 gives "dyn_1_2_3_4".
		/// </summary>
		public override string AttributeStringId
		{
			get
			{
				return string.Format("dyn_{0}_{1}_{2}_{3}", new object[] {oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo});
			}
		}

		// Methods
		
		public DynamicImportAttribute(Domain.DynGui.FieldCache oField, FieldDataManager oFM, Project oProject) :
				base(oField.FieldGroupName, oProject)
		{
			this.oFM = oFM;
			this.oField = oField;
		}

		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
		{
			bool lReturn;
			string cDataType = "";
			__Array aEnum = null;
			DynamicFieldData oFieldData = null;
			if (oFM.Item != oItem)
			{
				throw new System.ApplicationException("Item must be assigned to field data manager");
			}
			// An enum field with GuiNumber 6 is validated as free text. Other enums are validated
			// as selections against DataEnum.
			if (oField.Type == Infrastructure.FieldDataType.Enum && oField.GuiNumber == 6)
			{
				cDataType = "C";
			}
			else if (oField.Type == Infrastructure.FieldDataType.Enum)
			{
				cDataType = "S";
				aEnum = global::Library.Functions.ToVoArray((System.Collections.IEnumerable)(object[]) oField.DataEnum);
			}
			else if (oField.Type == Infrastructure.FieldDataType.Date)
			{
				cDataType = "D";
			}
			else if (oField.Type == Infrastructure.FieldDataType.Bool)
			{
				cDataType = "L";
			}
			else if (oField.Type == Infrastructure.FieldDataType.Number)
			{
				cDataType = "N";
			}
			else
			{
				cDataType = "C";
			}
			// Non-empty rich text is converted from the spreadsheet value to HTML before
			// validation, so ValidateData sees the HTML.
			if (oField.Type == Infrastructure.FieldDataType.RichText)
			{
				if (!VulcanRTFuncs.Functions.Empty(uValue))
				{
					uValue = global::Library.Functions.Text2Html(global::Library.Functions.FromExcelToString(uValue));
				}
			}
			// A value rejected by ValidateData writes nothing, but true is still returned.
			if (!ValidateData(ref uValue, cDataType, aEnum))
			{
				lReturn = true;
			}
			else
			{
				if (oField.Type == Infrastructure.FieldDataType.Number)
				{
					// Numeric strings are parsed with Double.TryParse using the current culture. A
					// failure logs LANG_ISNOTNUMERIC and returns false.
					if (VulcanRTFuncs.Functions.IsString(uValue))
					{
						double nNumber;
						if (!global::System.Double.TryParse(VulcanRTFuncs.Functions.AsString(uValue), out nNumber))
						{
							oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ISNOTNUMERIC"));
							return false;
						}
						uValue = nNumber;
					}
				}
				oFieldData = (DynamicFieldData) oFM.Get(oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
				// An empty value for a field with no existing data creates nothing.
				if (oFieldData == null && VulcanRTFuncs.Functions.Empty(uValue))
				{
					lReturn = true;
				}
				else
				{
					if (oFieldData == null)
					{
						oFieldData = (DynamicFieldData) oFM.Create(oField);
					}
					// Read-only data is left unchanged and the call returns false after logging.
					if (oFieldData.ReadOnly)
					{
						oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_FIELD_IS_READONLY"));
						lReturn = false;
					}
					else
					{
						oFieldData.Value = uValue;
						// The unit arguments default to null, so a call without them clears any
						// previous unit values.
						oFieldData.UnitType = cUType;
						oFieldData.UnitName = cUName;
						oFieldData.UnitPrefix = cUPrefix;
						lReturn = true;
					}
				}
			}
			return lReturn;
		}

		// Fields
		protected FieldDataManager oFM;
		protected Domain.DynGui.FieldCache oField;
		
	}
}
