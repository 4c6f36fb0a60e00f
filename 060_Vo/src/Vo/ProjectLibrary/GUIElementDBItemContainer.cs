/*
 * Keeps four lists of bindings between GUI controls and a DBRecord and copies values between them
 * in both directions. The bind methods append rows to these lists, and the read-only variants also
 * switch the control to read-only. Load pushes item values into every bound control. _SaveBindings
 * pulls control values back into the item, but only for the editable lists. Method bindings reach
 * the item through a "get" or "set" method built from a base name instead of a field name, and the
 * item must be set through Item, ItemNoLoad or SaveToItem before loading or saving copies real
 * values.
 */
using Torvoza.Galtenix.Classes;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using RTFunctions = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class GUIElementDBItemContainer
	{
		/// <summary>
		/// The record shared by every load and save path; assigning through Item reloads the
		/// controls, while ItemNoLoad and SaveToItem do not.
		/// </summary>
		protected DBRecord oItem;

		/// <summary>Contains bindings of GUI components with item Fields. Each bind has Control and Field that is bond</summary>
		/// <summary>Properties of bindings 1st element of the bind is GUI component,2nd element of the bind is property of the control and 3rd element is the field with which we bind</summary>
		protected __Array aBindings = new __Array(new __Usual[0]);
		/// <summary>
		/// Same three columns as aBindings, but these rows are only read from the item, in Load and
		/// ReLoadPropertyFromItem, and never written back by _SaveBindings.
		/// </summary>
		protected __Array aOnlyReadBindings = new __Array(new __Usual[0]);
		/// <summary>
		/// Rows have four columns: control, control property, method base name and an extra
		/// argument passed to the item's method; base "Enter" leads to item calls built from
		/// "getEnter" and "setEnter".
		/// </summary>
		protected __Array aMethodBindings = new __Array(new __Usual[0]);
		/// <summary>
		/// Same layout as aMethodBindings but used only by Load, so values flow from the item to
		/// the control only.
		/// </summary>
		protected __Array aMethodReadOnlyBindings = new __Array(new __Usual[0]);

		/// <summary>
		/// Loops pass zero-based rows; column 0 holds the bound object, 1 the control property, 2
		/// the field or method base, 3 the method argument.
		/// </summary>
		private static __Usual GetElement(__Array bindings, int row, int column)
		{
			return bindings.__GetElement(new int[] { row, column });
		}

		/// <summary>
		/// The object in column 0 is not used directly: its "Control" variable is read, and that
		/// object is the one whose property is read or written.
		/// </summary>
		private static object GetControl(__Array bindings, int row)
		{
			return __Usual.ToObject(RTFunctions.IVarGet(__Usual.ToObject(GetElement(bindings, row, 0)), "Control"));
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool _SaveBindings(params __Usual[] uParams)
		{
			// Nothing is written without an item, and Save relies on this false result to skip
			// saving the record.
			if (RTFunctions.Empty(__Usual.op_Implicit(oItem)))
			{
				global::Library.Functions.DebugOutput((__Usual)"ERROR: Empty Self:Item. Returning without saving");
				return false;
			}

			uint count = RTFunctions.ALen(aBindings);
			for (int n = 0; n < count; n++)
			{
				// IsReadOnly is read from the column-0 object itself, and rows reporting true are
				// skipped, so their item field is left untouched.
				if ((bool)RTFunctions.IVarGet(__Usual.ToObject(GetElement(aBindings, n, 0)), "IsReadOnly"))
				{
					continue;
				}
				string itemField = (string)GetElement(aBindings, n, 2);
				object control = GetControl(aBindings, n);
				RTFunctions.IVarPut(oItem, itemField, RTFunctions.IVarGet(control, (string)GetElement(aBindings, n, 1)));
			}

			// Method bindings run after field bindings and have no IsReadOnly check, unlike the
			// loop above.
			count = RTFunctions.ALen(aMethodBindings);
			for (int n = 0; n < count; n++)
			{
				// The set method receives the column-3 argument first and the control's current
				// value second.
				__Usual methodSymbol = (__Usual)RTFunctions.String2Symbol((string)((__Usual)"set" + GetElement(aMethodBindings, n, 2)));
				__Usual methodParam = GetElement(aMethodBindings, n, 3);
				object control = GetControl(aMethodBindings, n);
				__Usual controlValue = RTFunctions.IVarGet(control, (string)GetElement(aMethodBindings, n, 1));
				RTFunctions.Send(new __Usual[] { __Usual.op_Implicit(oItem), methodSymbol, methodParam, controlValue });
			}

			return true;
		}

		/// <summary>
		/// The _SaveBindings result is dropped and the record itself is not saved; use Save for
		/// that.
		/// </summary>
		public virtual void SaveToItem(DBRecord oItem)
		{
			this.oItem = oItem;
			_SaveBindings();
		}

		/// <summary>
		/// Write-only; replaces the item without refreshing controls, unlike Item.
		/// </summary>
		public virtual DBRecord ItemNoLoad
		{
			set { oItem = value; }
		}

		public virtual DBRecord Item
		{
			get
			{
				return oItem;
			}
			set
			{
				oItem = value;
				// Load runs after the assignment, so assigning an empty value fills every bound
				// control with "".
				Load();
			}
		}

		// #Control, #Control:property, "Fieldname"
		[ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "sItemProperty" })]
		public virtual __Usual bind(params __Usual[] uParams)
		{
			__Usual oControl = default(__Usual);
			__Usual sControlProperty = default(__Usual);
			__Usual sItemProperty = default(__Usual);

			if (uParams != null && uParams.Length > 0)
			{
				oControl = uParams[0];
				if (uParams.Length > 1)
				{
					sControlProperty = uParams[1];
					if (uParams.Length > 2)
					{
						sItemProperty = uParams[2];
					}
				}
			}

			// Each call appends a row, and missing arguments stay as default values. Binding the
			// same field twice gives two rows, and on save the later row's control value wins.
			RTFunctions.AAdd(aBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, sItemProperty }));
			// Returning the control lets the call wrap the expression that creates or assigns it.
			return oControl;
		}

		// #Control, #Control:property, method base ("Enter"), param for method
		[ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "cItemMethodBase", "uParam" })]
		public virtual __Usual bindMethod(params __Usual[] uParams)
		{
			__Usual oControl = default(__Usual);
			__Usual sControlProperty = default(__Usual);
			__Usual cItemMethodBase = default(__Usual);
			__Usual uParam = default(__Usual);

			if (uParams != null && uParams.Length > 0)
			{
				oControl = uParams[0];
				if (uParams.Length > 1)
				{
					sControlProperty = uParams[1];
					if (uParams.Length > 2)
					{
						cItemMethodBase = uParams[2];
						if (uParams.Length > 3)
						{
							uParam = uParams[3];
						}
					}
				}
			}

			RTFunctions.AAdd(aMethodBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, cItemMethodBase, uParam }));
			return oControl;
		}

		// #Control, #Control:property, method base ("Enter"), param for method
		[ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "cItemMethodBase", "uParam" })]
		public virtual __Usual bindMethodReadOnly(params __Usual[] uParams)
		{
			__Usual oControl = default(__Usual);
			__Usual sControlProperty = default(__Usual);
			__Usual cItemMethodBase = default(__Usual);
			__Usual uParam = default(__Usual);

			if (uParams != null && uParams.Length > 0)
			{
				oControl = uParams[0];
				if (uParams.Length > 1)
				{
					sControlProperty = uParams[1];
					if (uParams.Length > 2)
					{
						cItemMethodBase = uParams[2];
						if (uParams.Length > 3)
						{
							uParam = uParams[3];
						}
					}
				}
			}

			RTFunctions.AAdd(aMethodReadOnlyBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, cItemMethodBase, uParam }));
			// The row is stored first, then the column-0 object is made read-only:
			// SETALWAYSREADONLY is preferred, SETREADONLY is the fallback, and an object with
			// neither is left as it is.
			if (RTFunctions.IsMethod(__Usual.ToObject(oControl), "SETALWAYSREADONLY"))
			{
				RTFunctions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETALWAYSREADONLY"), (__Usual)true });
			}
			else if (RTFunctions.IsMethod(__Usual.ToObject(oControl), "SETREADONLY"))
			{
				RTFunctions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETREADONLY"), (__Usual)true });
			}
			return oControl;
		}

		// #Control, #Control:property, "Fieldname"
		[ClipperCallingConvention(new string[] { "oControl", "sControlProperty", "sItemProperty" })]
		public virtual __Usual bindOnlyRead(params __Usual[] uParams)
		{
			__Usual oControl = default(__Usual);
			__Usual sControlProperty = default(__Usual);
			__Usual sItemProperty = default(__Usual);

			if (uParams != null && uParams.Length > 0)
			{
				oControl = uParams[0];
				if (uParams.Length > 1)
				{
					sControlProperty = uParams[1];
					if (uParams.Length > 2)
					{
						sItemProperty = uParams[2];
					}
				}
			}

			RTFunctions.AAdd(aOnlyReadBindings, (__Usual)new __Array(new __Usual[] { oControl, sControlProperty, sItemProperty }));
			// Same read-only switch as in bindMethodReadOnly, applied to the column-0 object
			// rather than its Control variable.
			if (RTFunctions.IsMethod(__Usual.ToObject(oControl), "SETALWAYSREADONLY"))
			{
				RTFunctions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETALWAYSREADONLY"), (__Usual)true });
			}
			else if (RTFunctions.IsMethod(__Usual.ToObject(oControl), "SETREADONLY"))
			{
				RTFunctions.Send(new __Usual[] { oControl, (__Usual)new __Symbol("SETREADONLY"), (__Usual)true });
			}
			return oControl;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void Load(params __Usual[] uParams)
		{
			// The four lists load in a fixed order: fields, read-only fields, methods, read-only
			// methods.
			uint count = RTFunctions.ALen(aBindings);
			for (int n = 0; n < count; n++)
			{
				object control = GetControl(aBindings, n);
				string controlProperty = (string)GetElement(aBindings, n, 1);
				// With no item, each control is set to "" rather than keeping its previous value.
				__Usual value = RTFunctions.Empty(__Usual.op_Implicit(oItem))
					? (__Usual)""
					: RTFunctions.IVarGet(oItem, (string)GetElement(aBindings, n, 2));
				RTFunctions.IVarPut(control, controlProperty, value);
			}

			count = RTFunctions.ALen(aOnlyReadBindings);
			for (int n = 0; n < count; n++)
			{
				object control = GetControl(aOnlyReadBindings, n);
				string controlProperty = (string)GetElement(aOnlyReadBindings, n, 1);
				__Usual value = RTFunctions.Empty(__Usual.op_Implicit(oItem))
					? (__Usual)""
					: RTFunctions.IVarGet(oItem, (string)GetElement(aOnlyReadBindings, n, 2));
				RTFunctions.IVarPut(control, controlProperty, value);
			}

			count = RTFunctions.ALen(aMethodBindings);
			for (int n = 0; n < count; n++)
			{
				object control = GetControl(aMethodBindings, n);
				string controlProperty = (string)GetElement(aMethodBindings, n, 1);
				__Usual value;
				if (RTFunctions.Empty(__Usual.op_Implicit(oItem)))
				{
					value = (__Usual)"";
				}
				else
				{
					// The get method receives only the column-3 argument, and its return value
					// becomes the control property's value.
					__Usual methodSymbol = (__Usual)RTFunctions.String2Symbol((string)((__Usual)"get" + GetElement(aMethodBindings, n, 2)));
					value = RTFunctions.Send(new __Usual[] { __Usual.op_Implicit(oItem), methodSymbol, GetElement(aMethodBindings, n, 3) });
				}
				RTFunctions.IVarPut(control, controlProperty, value);
			}

			count = RTFunctions.ALen(aMethodReadOnlyBindings);
			for (int n = 0; n < count; n++)
			{
				object control = GetControl(aMethodReadOnlyBindings, n);
				string controlProperty = (string)GetElement(aMethodReadOnlyBindings, n, 1);
				__Usual value;
				if (RTFunctions.Empty(__Usual.op_Implicit(oItem)))
				{
					value = (__Usual)"";
				}
				else
				{
					__Usual methodSymbol = (__Usual)RTFunctions.String2Symbol((string)((__Usual)"get" + GetElement(aMethodReadOnlyBindings, n, 2)));
					value = RTFunctions.Send(new __Usual[] { __Usual.op_Implicit(oItem), methodSymbol, GetElement(aMethodReadOnlyBindings, n, 3) });
				}
				RTFunctions.IVarPut(control, controlProperty, value);
			}
		}

		public virtual void ReLoadProperty(__Symbol sItemProperty)
		{
			// Refreshes from the current item; the symbol is compared against the field names
			// stored in column 2.
			ReLoadPropertyFromItem(__Usual.op_Implicit(oItem), (__Usual)sItemProperty);
		}

		[ClipperCallingConvention(new string[] { "oItem", "sItemProperty" })]
		public virtual void ReLoadPropertyFromItem(params __Usual[] uParams)
		{
			__Usual l_oItem = default(__Usual);
			__Usual l_ItemProp = default(__Usual);

			if (uParams != null && uParams.Length > 0)
			{
				l_oItem = uParams[0];
				if (uParams.Length > 1)
				{
					l_ItemProp = uParams[1];
				}
			}

			// With no item, the method returns at once and the controls keep what they show.
			if (RTFunctions.Empty(l_oItem))
			{
				return;
			}

			uint count = RTFunctions.ALen(aBindings);
			for (int n = 0; n < count; n++)
			{
				// The first match in aBindings ends the whole method, so a read-only row or a
				// second row bound to the same field is not refreshed; method bindings are never
				// searched.
				if (GetElement(aBindings, n, 2) == l_ItemProp)
				{
					RTFunctions.IVarPut(GetControl(aBindings, n), (string)GetElement(aBindings, n, 1), RTFunctions.IVarGet(__Usual.ToObject(l_oItem), (string)GetElement(aBindings, n, 2)));
					return;
				}
			}

			count = RTFunctions.ALen(aOnlyReadBindings);
			for (int n = 0; n < count; n++)
			{
				if (GetElement(aOnlyReadBindings, n, 2) == l_ItemProp)
				{
					RTFunctions.IVarPut(GetControl(aOnlyReadBindings, n), (string)GetElement(aOnlyReadBindings, n, 1), RTFunctions.IVarGet(__Usual.ToObject(l_oItem), (string)GetElement(aOnlyReadBindings, n, 2)));
					// Stops at the first matching read-only row only.
					break;
				}
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool Save(params __Usual[] uParams)
		{
			if (_SaveBindings())
			{
				// The record is saved only after the bindings were copied, and the record's own
				// Save result is returned.
				return oItem.Save();
			}
			return false;
		}
	}
}
