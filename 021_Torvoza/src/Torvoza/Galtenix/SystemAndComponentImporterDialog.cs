/*
 * Updates systems and components that already exist in the project from spreadsheet rows, one row
 * per item, matched by the value in the number column. BuildImportAttributes creates the fixed
 * column attributes and keeps references to the ones ImportRow treats specially.
 * _ValidateImportAttributes loads lookup maps (systems, components, statuses, contracts,
 * responsibilities, suppliers and component dynamic attributes) and clears the per-run duplicate
 * maps. ImportRow reads each row against those maps, so it depends on both methods having run
 * first. Rows whose number matches neither map are logged and skipped rather than created, while
 * unknown manufacturer or supplier names create new supplier records that later rows reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Desktop.Common.Dialogs.Legacy;
using Languages;
using Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Globals;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;

namespace Torvoza.Galtenix
{
	using Language = Languages.Language;
	/// <summary>
	/// This class represents a dialog which is able to import systems and/or components from an excel file.
	/// The data should be one row per system/component
	/// </summary>
	public unsafe class SystemAndComponentImporterDialog : ExcelUpdaterDialog , IVulcanDialog
	{
		/// <summary>
		/// Supplies the element status options, contract list and system list to the loaders;
		/// created once in the constructor for the dialog's project.
		/// </summary>
		private TdbManager oManager;
		private SimpleImportAttribute oAlternativeNumberAttribute;
		private SimpleImportAttribute oContractNumberAttribute;
		private SimpleImportAttribute oLocationAttribute;
		private SimpleImportAttribute oManufacturerAttribute;
		private SimpleImportAttribute oNumberAttribute;
		private SimpleImportAttribute oProductNameAttribute;
		private SimpleImportAttribute oQuantityAttribute;
		private SimpleImportAttribute oQuantityUnitAttribute;
		private SimpleImportAttribute oResponsibilityAttribute;
		private SimpleImportAttribute oStatusAttribute;
		private SimpleImportAttribute oSupplierAttribute;
		/// <summary>
		/// Components keyed by their number. ImportRow checks oSystemMap first, so a number present
		/// in both maps is handled as a system.
		/// </summary>
		private Dictionary<string, TdbComponent> oComponentMap;
		/// <summary>
		/// Uppercased status mapped to its stored spelling, plus an extra empty key so that a blank
		/// cell clears the status instead of failing.
		/// </summary>
		private Dictionary<string, string> oComponentStatusMap;
		private Dictionary<string, string> oContractMap;
		private Dictionary<string, string> oResponsibilityMap;
		/// <summary>
		/// Manufacturer and supplier columns share this map, keyed by uppercased name;
		/// CreateNewSupplier adds to it, so each new name is created only once per run.
		/// </summary>
		private Dictionary<string, SupplierInfo> oSupplierMap;
		private Dictionary<string, TdbSystem> oSystemMap;
		/// <summary>
		/// Numbers already processed in the current run; a second row with the same number is
		/// logged and skipped instead of overwriting the first. Both duplicate maps are recreated
		/// by _ValidateImportAttributes.
		/// </summary>
		private Dictionary<string, string> oDuplicateComponentMap;
		private Dictionary<string, string> oDuplicateSystemMap;
		/// <summary>
		/// Dynamic field data for components; the inherited oFieldDataManager handles systems.
		/// </summary>
		private FieldDataManager oOtherFieldDataManager;
		/// <summary>
		/// Component-side dynamic attributes keyed by AttributeStringId, used to carry the dynamic
		/// attributes chosen in the dialog over to components.
		/// </summary>
		private Dictionary<string, DynamicImportAttribute> oOtherDynDataAttributeMap;
		/// <summary>
		/// When true, importing a quantity above one marks the component as type-unique; set once
		/// in the constructor from a project preference.
		/// </summary>
		private bool lEnableComponentTypeUnique;
		/// <summary>
		/// Raised by EndDialog with the result code before the base class closes the dialog.
		/// </summary>
		private EventHandler<int> eDialogClosingEvent;

		public override EventHandler<int> DialogClosingEvent
		{
			get { return eDialogClosingEvent; }
			set { eDialogClosingEvent = value; }
		}

		/// <summary>
		/// Applies one row to the matched system or component and saves it. Returns true when the
		/// row was applied or deliberately skipped (blank number, no edit permission, repeated
		/// number, unknown number, missing component dynamic attribute) and false when a value is
		/// invalid, an attribute import fails or a save fails. Every cell is read at DataColInRow -
		/// 1 because the row array is zero-based while DataColInRow counts from one.
		/// </summary>
		public override bool ImportRow(__Array aRowData, __Array aAttributes)
		{
			SystemAndComponentImporterDialog @base = this;
			TdbSystem system = null;
			TdbComponent component = null;
			string errorMessage = "";
			string number = "";
			string responsibility = "";
			string contractNo = "";
			string status = "";
			bool updated = false;
			bool updatedData = false;
			bool updatedSystem = false;
			bool retVal = false;

			// Reset per row so the closing counter reflects only changes made by this row.
			oLogger.CurrentRowAffected = false;
			number = global::Library.Functions.FromExcelToString(aRowData.__GetElement(oNumberAttribute.DataColInRow - 1));
			// A blank number returns true at once, so empty lines in the sheet pass without an
			// error message.
			if (Empty((__Usual)number))
			{
				retVal = true;
				return retVal;
			}

			bool isSystem = false;
			bool isComponent = false;
			// Systems are matched before components; the item's Editable flag and the duplicate
			// map are checked before anything is written.
			if (oSystemMap.ContainsKey(number))
			{
				isSystem = true;
				system = oSystemMap[number];
				if (system.Editable == false)
				{
					oLogger.LogErr(string.Format(Language.GetLang("LANG_NO_PERMISSION_TO_EDIT_SYSTEM"), number));
					retVal = true;
					return retVal;
				}
				else if (oDuplicateSystemMap.ContainsKey(number))
				{
					oLogger.LogErr(string.Format(Language.GetLang("LANG_SYSTEM_HAS_ALREADY_BEEN_UPDATED"), number));
					retVal = true;
					return retVal;
				}

				// Recorded before any value is applied, so even if this row fails later, another
				// row with the same number is still rejected.
				oDuplicateSystemMap.Add(number, number);
			}
			else if (oComponentMap.ContainsKey(number))
			{
				isComponent = true;
				component = oComponentMap[number];
				if (component.Editable == false)
				{
					oLogger.LogErr(string.Format(Language.GetLang("LANG_NO_PERMISSION_TO_EDIT_COMPONENT"), number));
					retVal = true;
					return retVal;
				}
				else if (oDuplicateComponentMap.ContainsKey(number))
				{
					oLogger.LogErr(string.Format(Language.GetLang("LANG_COMPONENT_HAS_ALREADY_BEEN_UPDATED"), number));
					retVal = true;
					return retVal;
				}

				oDuplicateComponentMap.Add(number, number);
			}
			else
			{
				oLogger.LogErr(string.Format(Language.GetLang("LANG_NUMBER_DOES_NOT_BELONG_TO_SYSTEM_OR_COMPONENT"), Language.GetLang("LANG_NO"), number));
				retVal = true;
				return retVal;
			}

			// If any chosen attribute is dynamic, the matching field data manager is pointed at
			// this item now and its data is saved after the loop. updatedSystem marks that the
			// item itself must be saved before the first dynamic attribute is imported.
			if (AScan((__Usual)aAttributes, (__Usual)(Codeblock)new IsDynamicImportAttributeBlock()) != 0)
			{
				updatedData = true;
				updatedSystem = true;
				if (isSystem) { oFieldDataManager.Item = system; }
				else { oOtherFieldDataManager.Item = component; }
			}

			int len = (int)ALen(aAttributes);
			for (int i = 1; i <= len; i++)
			{
				ImportAttribute curAttrib = (ImportAttribute)__Usual.ToObject(aAttributes.__GetElement(i - 1));
				if (curAttrib == oNumberAttribute)
				{
					continue;
				}
				if (IsInstanceOfUsual(new __Usual(curAttrib), "DYNAMICIMPORTATTRIBUTE"))
				{
					// On the first dynamic attribute only, the item is saved and its change flag
					// captured; clearing updatedSystem makes later dynamic attributes skip this
					// save. A failed save fails the row.
					if (updatedSystem)
					{
						updatedSystem = false;
						if (isSystem)
						{
							updated = system.HasChanged;
							if (!system.Save())
							{
								oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_SYSTEM"));
								retVal = false;
								return retVal;
							}
						}
						else
						{
							updated = component.HasChanged;
							if (!component.Save())
							{
								oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_COMPONENT"));
								retVal = false;
								return retVal;
							}
						}
					}

					if (isSystem)
					{
						if (!curAttrib.ImportData(system, aRowData))
						{
							oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_SYSTEM"), curAttrib.Name, system.Number));
							retVal = false;
							return retVal;
						}
					}
					else if (isComponent)
					{
						// The dynamic attributes listed in the dialog belong to systems, so for a
						// component the matching component attribute is found by
						// AttributeStringId, given the same column and offset, and checked before
						// importing. A missing match logs an error but returns true, like the
						// other skipped cases.
						DynamicImportAttribute otherAttrib = null;
						errorMessage = curAttrib.AttributeStringId;
						oOtherDynDataAttributeMap.TryGetValue(errorMessage, out otherAttrib);
						if (otherAttrib == null)
						{
							oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_DYNAMIC_IMPORT_ATTRIBUTE"), errorMessage, component.Number));
							retVal = true;
							return retVal;
						}
						otherAttrib.IncludeInImport = true;
						otherAttrib.DataCol = curAttrib.DataCol;
						otherAttrib.ColOffset = curAttrib.ColOffset;
						otherAttrib.CheckIfDataColumnIsValid();
						if (!otherAttrib.ImportData(component, aRowData))
						{
							oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_COMPONENT"), curAttrib.Name, component.Number));
							retVal = false;
							return retVal;
						}
					}
					// Dynamic attributes never fall through to the named-attribute branches below.
					continue;
				}
				else if (curAttrib == oResponsibilityAttribute)
				{
					// A blank cell clears the responsibility. Otherwise the text is uppercased and
					// looked up, so "abc" in the sheet matches a project responsibility stored as
					// "Abc" and is saved in that stored spelling; an unknown value fails the row.
					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						if (isSystem)
						{
							system.Responsibility = "";
						}
						else
						{
							component.Responsibility = "";
						}
					}
					else
					{
						responsibility = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						responsibility = responsibility.ToUpper();
						if (oResponsibilityMap.ContainsKey(responsibility))
						{
							responsibility = oResponsibilityMap[responsibility];
							if (isSystem)
							{
								system.Responsibility = responsibility;
							}
							else
							{
								component.Responsibility = responsibility;
							}
						}
						else
						{
							oLogger.LogErr(string.Format(Language.GetLang("LANG_RESPONSIBILITY_IS_INVALID"), responsibility));
							retVal = false;
							return retVal;
						}
					}
				}
				else if (curAttrib == oContractNumberAttribute)
				{
					// The cell is uppercased and must be a key of oContractMap, built from the
					// manager's contract list; the stored spelling is written back and any other
					// value fails the row.
					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						contractNo = "";
					}
					else
					{
						contractNo = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						contractNo = contractNo.ToUpper();
					}

					if (oContractMap.ContainsKey(contractNo))
					{
						contractNo = oContractMap[contractNo];
						if (isSystem)
						{
							system.ContractNo = contractNo;
						}
						else
						{
							component.ContractNo = contractNo;
						}
					}
					else
					{
						oLogger.LogErr(string.Format(Language.GetLang("LANG_CONTRACT_NUMBER_IS_INVALID"), contractNo));
						retVal = false;
						return retVal;
					}
				}
				else if (curAttrib == oStatusAttribute)
				{
					// Works like the contract column, but LoadComponentStatuses adds an empty key,
					// so a blank cell sets the status to an empty string instead of failing.
					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						status = "";
					}
					else
					{
						status = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						status = status.ToUpper();
					}

					if (oComponentStatusMap.ContainsKey(status))
					{
						status = oComponentStatusMap[status];
						if (isSystem)
						{
							system.Status = status;
						}
						else
						{
							component.Status = status;
						}
					}
					else
					{
						oLogger.LogErr(string.Format(Language.GetLang("LANG_COMPONENT_STATUS_IS_INVALID"), status));
						retVal = false;
						return retVal;
					}
				}
				else if (curAttrib == oQuantityAttribute)
				{
					// Quantity applies only to components; for a system the column is skipped.
					int number1 = 0;

					if (isSystem)
					{
						continue;
					}

					string input = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
					if (Empty((__Usual)input))
					{
						number1 = 0;
					}
					else
					{
						double number2;
						// Parsed as a double with the current culture and rounded by
						// Convert.ToInt32, which rounds halves to even: "3.7" gives 4, "2.5" gives
						// 2, while "-1" and unparsable text (forced to -1) fail the row. A blank
						// cell means 0. Values beyond the int range make Convert.ToInt32 throw
						// OverflowException.
						if (double.TryParse(input, out number2))
						{
							number1 = Convert.ToInt32(number2);
						}
						else
						{
							number1 = -1;
						}
					}

					// An invalid quantity is logged and fails the row.
					if (number1 < 0)
					{
						oLogger.LogErr(string.Format(Language.GetLang("LANG_QUANTITY_IS_INVALID"), input));
						retVal = false;
						return retVal;
					}

					// With the preference enabled, a quantity of 5 on a component that is not
					// type-unique sets IsTypeUnique; a quantity of 0 or 1 leaves the flag as it
					// is, and the flag is never cleared here.
					if (lEnableComponentTypeUnique == true && number1 > 1 && (false == component.IsTypeUnique))
					{
						component.IsTypeUnique = true;
					}

					component.Quantity = number1;
				}
				else if (curAttrib == oQuantityUnitAttribute)
				{
					if (isSystem)
					{
						continue;
					}

					// A blank cell clears the unit; other text is stored as written, with no
					// uppercasing or lookup.
					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						component.QuantityUnit = "";
					}
					else
					{
						string qtyUnit = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						component.QuantityUnit = qtyUnit;
					}
				}
				else if (curAttrib == oProductNameAttribute)
				{
					if (isSystem)
					{
						continue;
					}

					// Product name and alternative number cannot be set on components based on a
					// standard component; a warning is logged and the row continues with the next
					// attribute.
					if (component.IsStandardComponent)
					{
						oLogger.LogWarning(string.Format(Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"), component.Number, curAttrib.Name));
						continue;
					}

					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						component.ProductName = "";
					}
					else
					{
						string curValue = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						component.ProductName = curValue;
					}
				}
				else if (curAttrib == oAlternativeNumberAttribute)
				{
					if (isSystem)
					{
						continue;
					}

					if (component.IsStandardComponent)
					{
						oLogger.LogWarning(string.Format(Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"), component.Number, curAttrib.Name));
						continue;
					}

					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						component.AlternativeNo = "";
					}
					else
					{
						string curValue = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						component.AlternativeNo = curValue;
					}
				}
				else if (curAttrib == oManufacturerAttribute)
				{
					// Manufacturer applies to systems and components alike; only standard-based
					// components are skipped. A blank cell sets the id to 0.
					if (isComponent && component.IsStandardComponent)
					{
						oLogger.LogWarning(string.Format(Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"), component.Number, curAttrib.Name));
						continue;
					}

					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						if (isSystem)
						{
							system.ManufacturerId = 0;
						}
						else
						{
							component.ManufacturerId = 0;
						}
					}
					else
					{
						SupplierInfo curSup = null;
						string strSection = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						strSection = strSection.ToUpper();
						// Lookup uses the uppercased name, but an unknown name creates a supplier
						// from the original cell text, which keeps its case.
						if (oSupplierMap.ContainsKey(strSection))
						{
							curSup = oSupplierMap[strSection];
						}
						else
						{
							curSup = @base.CreateNewSupplier(AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1)));
						}

						if (isSystem)
						{
							system.ManufacturerId = curSup.Id;
						}
						else
						{
							component.ManufacturerId = curSup.Id;
						}
					}
				}
				else if (curAttrib == oSupplierAttribute)
				{
					// Same lookup and creation as the manufacturer column, writing SupplierId
					// instead; since both columns share oSupplierMap, a name first seen as a
					// manufacturer is reused as a supplier.
					if (isComponent && component.IsStandardComponent)
					{
						oLogger.LogWarning(string.Format(Language.GetLang("LANG_UNABLE_TO_IMPORT_ATTRIBUTE_FOR_STANDARD_COMPONENT"), component.Number, curAttrib.Name));
						continue;
					}

					if (Empty(aRowData.__GetElement(curAttrib.DataColInRow - 1)))
					{
						if (isSystem)
						{
							system.SupplierId = 0;
						}
						else
						{
							component.SupplierId = 0;
						}
					}
					else
					{
						SupplierInfo curSup = null;
						string strSection = AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1));
						strSection = strSection.ToUpper();
						if (oSupplierMap.ContainsKey(strSection))
						{
							curSup = oSupplierMap[strSection];
						}
						else
						{
							curSup = @base.CreateNewSupplier(AsString(aRowData.__GetElement(curAttrib.DataColInRow - 1)));
						}

						if (isSystem)
						{
							system.SupplierId = curSup.Id;
						}
						else
						{
							component.SupplierId = curSup.Id;
						}
					}
				}
				else if (isSystem)
				{
					// Remaining attributes, such as name, description and location, go through the
					// attribute's own ImportData; a failure fails the row.
					if (false == curAttrib.ImportData(system, aRowData))
					{
						oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_SYSTEM"), curAttrib.Name, system.Number));
						retVal = false;
						return retVal;
					}
				}
				else if (isComponent)
				{
					if (false == curAttrib.ImportData(component, aRowData))
					{
						oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_COMPONENT"), curAttrib.Name, component.Number));
						retVal = false;
						return retVal;
					}
					continue;
				}
			}

			// The item is saved again after the loop so values applied after the first dynamic
			// attribute are stored too; updated is re-read from HasChanged just before this save.
			if (isSystem)
			{
				updated = system.HasChanged;
				if (!system.Save())
				{
					oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_SYSTEM"));
					retVal = false;
					return retVal;
				}

				if (updatedData)
				{
					// Field data is saved only when a dynamic attribute was chosen. NoChanges is
					// ignored, Saved marks the row as affected, and any other result fails the
					// row.
					SaveResult mysave = oFieldDataManager.SaveOptimized();
					if (mysave != SaveResult.NoChanges)
					{
						if (mysave == SaveResult.Saved) { oLogger.CurrentRowAffected = true; }
						else
						{
							oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
							retVal = false;
							return retVal;
						}
					}
				}
				// The updated-systems counter rises if the item reported changes before saving or
				// its field data was saved.
				if (updated || oLogger.CurrentRowAffected)
				{
					((SystemAndComponentUpdateMsgLogger)oLogger).IncreaseUpdatedSystems(1);
				}
			}
			else
			{
				// Mirrors the system branch, using the component field data manager and the
				// updated-components counter.
				updated = component.HasChanged;
				if (!component.Save())
				{
					oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_COMPONENT"));
					retVal = false;
					return retVal;
				}

				if (updatedData)
				{
					SaveResult mysave = oOtherFieldDataManager.SaveOptimized();
					if (mysave != SaveResult.NoChanges)
					{
						if (mysave == SaveResult.Saved) { oLogger.CurrentRowAffected = true; }
						else
						{
							oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
							retVal = false;
							return retVal;
						}
					}
				}
				if (updated || oLogger.CurrentRowAffected)
				{
					((SystemAndComponentUpdateMsgLogger)oLogger).IncreaseUpdatedComponents(1);
				}
			}

			retVal = true;

			return retVal;
		}

		public override void Focus()
		{
			this.SetFocus();
		}

		/// <summary>
		/// Sets the caption and creates the manager used by the loaders. Type-unique marking is on
		/// unless the project preference "midafen-disable-typeunique" is true.
		/// </summary>
		public SystemAndComponentImporterDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject, true)
		{
			lEnableMatchedFields = true;
			this.Caption = Language.GetLang("LANG_UPDATE_SYSTEMS_AND_COMPONENTS_FROM_EXCEL");
			oManager = new TdbManager(oProject);
			lEnableComponentTypeUnique = oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-typeunique") == false;
		}

		public override unsafe IntPtr GetHandle()
		{
			IntPtr retVal = (IntPtr)Handle();
			return retVal;
		}

		/// <summary>
		/// Builds the fixed list of column attributes. References to the number, responsibility,
		/// contract, status, quantity, unit, product name, alternative number, manufacturer and
		/// supplier attributes are kept because ImportRow identifies them by reference, not by
		/// name. Only the number column is mandatory, and quantity is the only one typed "I".
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array BuildImportAttributes(params __Usual[] Arguments)
		{
			__Array retVal = default(__Array);
			SimpleImportAttribute curAttrib = null;
			__Array attrib = new __Array();
			__Array aDescrips = default(__Array);
			__Array aProductDescrips = default(__Array);

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_MIDAFEN_CLASSIFICATION_NUMBER"), new __Symbol("NUMBER"), "C", oProject);
			curAttrib.IsMandatory = true;
			AAdd(attrib, new __Usual(curAttrib));
			oNumberAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_NAME"), new __Symbol("NAME"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_RESPONSIBILITY"), new __Symbol("RESPONSIBILITY"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oResponsibilityAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_CONTRACT"), new __Symbol("CONTRACTNO"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oContractNumberAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_STATUS"), new __Symbol("STATUS"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oStatusAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_QUANTITY"), new __Symbol("QUANTITY"), "I", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oQuantityAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_UNIT"), new __Symbol("QUANTITYUNIT"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oQuantityUnitAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_LOCATION"), new __Symbol("LOCATIONDESCRIPTION"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oLocationAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_DESCRIPTION"), new __Symbol("DESCRIPTION"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), new __Symbol("TYPE"), "C", oProject, aDescrips);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oAlternativeNumberAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_PRODUCT_NAME"), new __Symbol("OWNER"), "C", oProject, aProductDescrips);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oProductNameAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_MANUFACTURER"), new __Symbol("MANUFACTURERNAME"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oManufacturerAttribute = curAttrib;

			curAttrib = new SimpleImportAttribute(Language.GetLang("LANG_SUPPLIER"), new __Symbol("SUPPLIERNAME"), "C", oProject);
			curAttrib.IsMandatory = false;
			AAdd(attrib, new __Usual(curAttrib));
			oSupplierAttribute = curAttrib;

			// These are set here because LoadOtherDynDataAttributeMap, called from
			// _ValidateImportAttributes, builds the component dynamic attributes from oWindowCache
			// and oOtherFieldDataManager.
			oWindowCache = oProject.MidafenWindowCache;
			oFieldDataManager = new TdbSystemFieldDataManager(oProject);
			oOtherFieldDataManager = new TdbComponentFieldDataManager(oProject);
			cDynDataName = Language.GetLang("LANG_TECHNICAL_DATA");

			retVal = attrib;

			return retVal;
		}

		public override string GetCaption()
		{
			string retVal = (string)this.Caption;
			return retVal;
		}

		/// <summary>
		/// Reads all suppliers ordered by name into oSupplierMap keyed by uppercased name; of names
		/// differing only in case, the first one read is kept. If the query fails the map stays
		/// empty, so every named manufacturer or supplier in the sheet is created anew.
		/// </summary>
		private void LoadSuppliers()
		{
			SQLQuery qry = default(SQLQuery);
			int id = 0;
			string name = "";

			oSupplierMap = new Dictionary<string, SupplierInfo>();

			qry = new SQLQuery(oProject.Connection, "SELECT supplier_id AS id, name FROM supplier ORDER BY name", new __Array(new __Usual[0]));
			if (false == qry.Success)
			{
				return;
			}

			while (!(qry.EOF))
			{
				id = qry.FieldGetIntByName("id");
				name = qry.FieldGetStringByName("name");
				if (false == oSupplierMap.ContainsKey(name.ToUpper()))
				{
					oSupplierMap.Add(name.ToUpper(), new SupplierInfo(id, name));
				}
				qry.Skip(1);
			}
			qry.Close();
		}

		/// <summary>
		/// The first argument, if any, is the dialog result; it is cast to int and passed to
		/// DialogClosingEvent subscribers before the base class closes the dialog.
		/// </summary>
		[ClipperCallingConvention(new string[] { "nResult" })]
		public override __Usual EndDialog(params __Usual[] Arguments)
		{
			__Usual retVal = default(__Usual);
			__Usual nResult = default(__Usual);
			if ((Arguments != null) && (Arguments.Length > 0))
			{
				nResult = Arguments[0];
			}

			int v = (int)nResult;

			if (eDialogClosingEvent != null)
			{
				eDialogClosingEvent(this, v);
			}

			retVal = base.EndDialog(nResult);
			return retVal;
		}

		public override void NotifyImportDone(bool lCommitted)
		{
		}

		/// <summary>
		/// Runs the base validation, then rebuilds every lookup map and clears both duplicate maps,
		/// so each validation starts a fresh run. The base result is returned unchanged, and the
		/// maps are loaded whether or not it succeeded.
		/// </summary>
		public override bool _ValidateImportAttributes(__Array aAttribs)
		{
			SystemAndComponentImporterDialog @base = this;
			bool retVal = default(bool);
			bool result = default(bool);
			result = base._ValidateImportAttributes(aAttribs);
			@base.LoadSystems();
			@base.LoadComponents();
			@base.LoadComponentStatuses();
			@base.LoadContracts();
			@base.LoadResponsibilities();
			@base.LoadSuppliers();
			oDuplicateComponentMap = new Dictionary<string, string>();
			oDuplicateSystemMap = new Dictionary<string, string>();
			@base.LoadOtherDynDataAttributeMap();
			retVal = result;
			return retVal;
		}

		/// <summary>
		/// The concrete type matters: ImportRow casts oLogger to SystemAndComponentUpdateMsgLogger
		/// to count updated systems and components.
		/// </summary>
		protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
		{
			MsgLoggerShowsMessagesBase loggerResult = new SystemAndComponentUpdateMsgLogger(Language.GetLang("LANG_SYSTEMS_AND_COMPONENTS_WERE_UPDATED"));
			return loggerResult;
		}

		[ClipperCallingConvention(new string[] { })]
		protected override void InitializeAttributes(params __Usual[] arguments)
		{
		}

		/// <summary>
		/// Saves a new supplier with the given name and registers it under its uppercased name, so
		/// later rows naming it in any case reuse it. Callers check the map first, because
		/// Dictionary.Add throws if the key already exists.
		/// </summary>
		private SupplierInfo CreateNewSupplier(string cName)
		{
			Supplier curSup = new Supplier(oProject);
			curSup.Name = cName;
			curSup.Save();
			SupplierInfo curSupInfo = new SupplierInfo(curSup.ID, curSup.Name);
			oSupplierMap.Add(curSupInfo.Name.ToUpper(), curSupInfo);
			return curSupInfo;
		}

		/// <summary>
		/// Loads every component of the project in one query that also joins classification,
		/// system, room, suppliers, contract, standard component data, document counts and an
		/// editable column, and lets each TdbComponent read its own row. Components are keyed by
		/// number, so a repeated number makes Add throw. A failed query leaves the map empty, and
		/// component numbers are then reported as belonging to neither kind.
		/// </summary>
		private void LoadComponents()
		{
			String query = "";
			oComponentMap = new Dictionary<string, TdbComponent>();
			query = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl  WHERE (cl.classification=c.classification)  AND c.project_id = ? ORDER BY component_number";

			SQLQuery qry = new SQLQuery(oProject.Connection, query, new __Array(oProject.Number), new __Array(false));
			if (false == qry.Success)
			{
				return;
			}

			while (!(qry.EOF))
			{
				int id = qry.FieldGetIntByName("id");
				TdbComponent curComponent = new TdbComponent(id, oProject);
				curComponent.Load(qry);
				oComponentMap.Add(curComponent.Number, curComponent);
				qry.Skip(1);
			}
			qry.Close();
		}

		/// <summary>
		/// Maps each status option, uppercased, to its original spelling, then adds the empty key
		/// used for blank cells. Two options differing only in case would make Add throw.
		/// </summary>
		private void LoadComponentStatuses()
		{
			__Array statusOptions = default(__Array);
			int i = 0;
			string cComponentStatus = "";

			oComponentStatusMap = new Dictionary<string, string>();

			statusOptions = oManager.ElementStatusOptions;
			for (i = 1; i <= (int)ALen(statusOptions); i++)
			{
				cComponentStatus = (string)statusOptions.__GetElement(i - 1);
				oComponentStatusMap.Add(cComponentStatus.ToUpper(), cComponentStatus);
			}
			oComponentStatusMap.Add(string.Empty, string.Empty);
		}

		/// <summary>
		/// Each contract entry is itself an array; its second element (index 1) is taken as the
		/// contract number and keyed by its uppercased form.
		/// </summary>
		private void LoadContracts()
		{
			__Array aContracts = default(__Array);
			int i = 0;
			string cContractNo = "";

			oContractMap = new Dictionary<string, string>();

			aContracts = oManager.Contracts;
			for (i = 1; i <= (int)ALen(aContracts); i++)
			{
				cContractNo = (string)aContracts.__GetElement(new int[] { i - 1, 1 });
				oContractMap.Add(cContractNo.ToUpper(), cContractNo);
			}
		}

		/// <summary>
		/// Builds the component-side dynamic attributes from oOtherFieldDataManager, gives each the
		/// dialog's logger and keys them by AttributeStringId for the lookup in ImportRow.
		/// </summary>
		private void LoadOtherDynDataAttributeMap()
		{
			oOtherDynDataAttributeMap = new Dictionary<string, DynamicImportAttribute>();

			DynamicImportAttribute dynAttrib = null;
			__Array aDynAttrib = DynamicImportAttributeBuilder.Build(oWindowCache, oOtherFieldDataManager, oProject);
			int i = 0;
			int nLen = (int)ALen(aDynAttrib);
			for (i = 1; i <= nLen; i++)
			{
				dynAttrib = (DynamicImportAttribute)__Usual.ToObject(aDynAttrib.__GetElement(i - 1));
				dynAttrib.Logger = oLogger;
				oOtherDynDataAttributeMap.Add(dynAttrib.AttributeStringId, dynAttrib);
			}
		}

		/// <summary>
		/// Same layout as contracts: the second element of each project responsibility entry, keyed
		/// by its uppercased form.
		/// </summary>
		private void LoadResponsibilities()
		{
			__Array aResponsibilities = default(__Array);
			int i = 0;
			string cResponsibility = "";

			oResponsibilityMap = new Dictionary<string, string>();

			aResponsibilities = oProject.ArticleResponsibility;
			for (i = 1; i <= (int)ALen(aResponsibilities); i++)
			{
				cResponsibility = (string)aResponsibilities.__GetElement(new int[] { i - 1, 1 });
				oResponsibilityMap.Add(cResponsibility.ToUpper(), cResponsibility);
			}
		}

		/// <summary>
		/// Keys every system from the manager by its number; a repeated number makes Add throw, as
		/// for components.
		/// </summary>
		private void LoadSystems()
		{
			oSystemMap = new Dictionary<string, TdbSystem>();

			ArrayList systems = oManager.GetAllSystems();
			foreach (TdbSystem curSystem in systems)
			{
				oSystemMap.Add(curSystem.Number, curSystem);
			}
		}

		/// <summary>
		/// Codeblock handed to AScan in ImportRow; it returns whether its single argument is a
		/// DynamicImportAttribute, so AScan gives a nonzero position when any chosen attribute is
		/// dynamic.
		/// </summary>
		private sealed class IsDynamicImportAttributeBlock : Codeblock
		{
			internal IsDynamicImportAttributeBlock() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] args)
			{
				return (__Usual)IsInstanceOf(__Usual.ToObject(_BlockArg(args, 0)), "DynamicImportAttribute");
			}
		}
	}
}
