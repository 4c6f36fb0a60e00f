/*
 * Keeps a form's GUI elements as rows, built from a nested array that has one inner array per row.
 * It finds elements by field keys, by method symbol or by owned control, and pushes field data,
 * method results, defaults, clearing and read-only state into them. UpdateEnableDisableByControls
 * hangs elements under the check boxes that switch them on and off. MultipleEditMode is shared
 * state that decides both which elements that wiring attaches and how SaveToManager writes values
 * to a FieldDataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using System.Runtime.InteropServices;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Infrastructure;
using Domain.DynGui;

namespace Vo.ProjectLibrary {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]  
	public partial class GUIElementCollection {

		#region DEFINES


		#endregion


		#region INSTANCE FIELDS

		private bool bi;
		private List<List<GUIElement>> oGUIElements;

		#endregion


		#region PUBLIC METHODS

		/// <summary>
		/// Walks the 1-based array, casts each entry to DynamicFieldData and passes it to the
		/// single-entry overload. It carries on after a miss so that every entry is still loaded.
		/// It returns false if any entry found no element, and true for an empty array.
		/// </summary>
		public virtual bool LoadFromDynamicFieldData(__Array aData) {
			uint nCounter4;
			DynamicFieldData oData;
			bool lReturn = true;

			for (nCounter4 = 1; nCounter4 <= ALen(aData); nCounter4++) {
				oData = (DynamicFieldData)__Usual.ToObject(aData.__GetElement((int)nCounter4 - 1));
				if (LoadFromDynamicFieldData(oData) == false) {
					lReturn = false;
				}
			}

			return lReturn;
		}

		/// <summary>
		/// Loads one field's data into the element drawn for that field (same flag, group, group
		/// element and field); false when no element of the collection shows it.
		/// </summary>
		public virtual bool LoadFromDynamicFieldData(DynamicFieldData oData) {
			bool lFound = false;
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					// Elements with an empty FieldCache never match, and fixed texts are skipped
					// along with them.
					if (IsInstanceOf(elem, "GUIELEMENTFIXEDTEXT") || Empty(__Usual.op_Implicit(elem.FieldCache)))
						continue;
					if (elem.FieldNo == oData.FieldNo && elem.GroupElementNo == oData.GroupElementNo
						&& elem.GroupNo == oData.GroupNo && elem.FlagNo == oData.FlagNo) {
						// There is no early return, so every element carrying the same four keys
						// is loaded.
						elem.Load(oData);
						lFound = true;
					}
				}
			}
			return lFound;
		}

		/// <summary>
		/// Shows a method's result in the method button whose button is named by the symbol (its
		/// select button's hyper label): the text in its field, the value as its value. False when
		/// no method button of the collection has that name.
		/// </summary>
		public virtual bool SetMethodResult(__Symbol symMethod, string cText, object oValue) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					// Only the first matching button gets the result, and the search stops there.
					if (elem is GUIElementButton oButton && oButton.SelectButton != null && oButton.SelectButton.NameSym.Equals(symMethod)) {
						oButton.SetMethodResult(cText, oValue);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>The element that owns a control (the one an event came from); null if none does.</summary>
		public virtual GUIElement GetGUIElementFromControl(Vulcan.VO.Control oControl) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					if (elem.ContainsControl(oControl))
						return elem;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the focus to the first element of a row (1-based) that takes input: not a fixed
		/// text, enabled and not read only. False when the row has none (or does not exist).
		/// </summary>
		public virtual bool SetRowFocus(uint nRow) {
			// Out-of-range rows, including 0, return false instead of throwing.
			if (nRow < 1 || nRow > oGUIElements.Count)
				return false;
			foreach (var elem in oGUIElements[(int)nRow - 1]) {
				if (!IsInstanceOf(elem, "GUIELEMENTFIXEDTEXT") && elem.Enabled && !elem.IsReadOnly) {
					elem.SetFocus();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hangs an element under the check box of a row (1-based) that enables and disables it:
		/// the rule names that check box by field, group element and group number (field first).
		/// False when the row holds no such check box.
		/// </summary>
		private bool _AddElementToLogic(uint nRow, GUIElement oElement, string[] aDisabledBy) {
			// The rule needs at least three parts. The check `elem != oElement` keeps a check box
			// from becoming its own child, and only the first matching check box in the row
			// receives the element.
			if (nRow < 1 || nRow > oGUIElements.Count || aDisabledBy == null || aDisabledBy.Length < 3)
				return false;
			foreach (var elem in oGUIElements[(int)nRow - 1]) {
				if (elem is GUIElementLogical oLogical && elem != oElement && elem.FieldNo == aDisabledBy[0]
					&& elem.GroupElementNo == aDisabledBy[1] && elem.GroupNo == aDisabledBy[2]) {
					oLogical.AddChild((object)oElement);
					return true;
				}
			}
			return false;
		}

		#endregion


		#region PROPERTIES

		/// <summary>
		/// Row order and element order follow the source array. For example, {{a,b},{c}} gives two
		/// rows holding two elements and one element.
		/// </summary>
		public GUIElementCollection(__Array aGUIElements) : base() {

			//CONSTRUCTOR
			uint nCounter;
			uint nCounter2;

			oGUIElements = new List<List<GUIElement>>();
			for (nCounter = 1; nCounter <= ALen(aGUIElements); nCounter++) {
				uint nWorks = ALen((__Array)(aGUIElements.__GetElement((int)nCounter - 1)));
				List<GUIElement> lElems = new List<GUIElement>();
				for (nCounter2 = 1; nCounter2 <= nWorks; nCounter2++) {
					lElems.Add((GUIElement)__Usual.ToObject(aGUIElements.__GetElement((int)nCounter - 1, (int)nCounter2 - 1)));
				}
				oGUIElements.Add(lElems);
			}
		}

		/// <value>__Array</value>
		public virtual __Array GUIElements {
			// Builds a new outer array on every read, with one sub-array per row.
			get {
				__Array oReturn = new __Array(new __Usual[0]);
				foreach (var row in oGUIElements) {
					AAdd(oReturn, global::Library.Functions.ToVoArray(row));
				}
				return oReturn;
			}
		}

		/// <value>bool</value>
		public virtual bool MultipleEditMode {
			// The backing field is used by SaveToManager and by the second pass of
			// UpdateEnableDisableByControls.
			get {
				return bi;
			}
			set {
				bi = value;
			}
		}

		#endregion


		#region INSTANCE METHODS

		[ClipperCallingConvention(new string[] { })]
		public virtual void ClearAll(params __Usual[] a) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					elem.Clear();
				}
			}
		}
		/// <summary>
		/// The row index is 1-based. A bad index is logged and yields 0, and an empty row also
		/// yields 0. Otherwise the result is the tallest element: heights 20, 24 and 22 give 24.
		/// </summary>
		public virtual int GetRowHeight(uint nRow) {
			int nReturn;
			int nHeight;

			if (nRow < 1 || nRow - 1 >= oGUIElements.Count) {
				global::Library.Functions.DebugOutput("ERROR: wrong index given: " + AsString(nRow));
				nReturn = 0;
			}
			else {
				nHeight = 0;
				foreach (var oGUIElement in oGUIElements[(int)(nRow - 1)]) {
					nHeight = (int)Max(nHeight, oGUIElement.Height);
				}
				nReturn = nHeight;
			}

			return nReturn;
		}
		/// <summary>
		/// The 1-based index puts the new row before the row now at that position, and Count+1
		/// appends it. Other indexes make List.Insert throw ArgumentOutOfRangeException.
		/// </summary>
		public virtual void InsertGUIElementsRow(int nRowIndex, __Array aGUIElements) {
			oGUIElements.Insert(nRowIndex - 1, Infrastructure.Utils.ObjectArrayToList<GUIElement>((object[])global::Library.Functions.ToDotNetArray(aGUIElements)));
		}
		/// <summary>
		/// The index is 1-based and passes straight to List.RemoveAt, so an invalid index throws.
		/// </summary>
		public virtual void RemoveGUIElementsRow(int nRowIndex) {
			oGUIElements.RemoveAt(nRowIndex - 1);
		}
		public virtual __Array GetGUIElementsFlatNoFixedText(bool lIncludeEmpty) {
			//This METHOD returns all GUIelements except the fixed text ones.
			__Array aReturn;
			__Array aGUIElements;

			aGUIElements = new __Array(new __Usual[0]);
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					if (!IsInstanceOf(elem, "GUIELEMENTFIXEDTEXT")) {
						// With lIncludeEmpty false, elements whose Value is Empty are left out.
						if (lIncludeEmpty || !Empty(elem.Value)) {
							AAdd(aGUIElements, __Usual.op_Implicit(elem));
						}
					}
				}
			}

			aReturn = aGUIElements;
			return aReturn;
		}
		public virtual void SaveToManager(FieldDataManager oFieldDataManager) {
			if (MultipleEditMode) {
				SaveToManagerMultipleMode(oFieldDataManager);
			}
			else {
				SaveToManagerFromLoaded(oFieldDataManager);
			}
		}
		/// <summary>
		/// Saves every element in every row, fixed texts included, through each element's own
		/// SaveValueToManager.
		/// </summary>
		private void SaveToManagerFromLoaded(FieldDataManager oFieldDataManager) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					elem.SaveValueToManager(oFieldDataManager);
				}
			}
		}
		/// <summary>
		/// Only rows led by an element whose exact type is GUIElementLogical are saved; subclasses
		/// do not count. That leading check box must also be checked. The check box itself is not
		/// saved, but the rest of its row is, plus the children of any logical element in the row.
		/// Rows that are unchecked, or that start with some other element, write nothing.
		/// </summary>
		private void SaveToManagerMultipleMode(FieldDataManager oFieldDataManager) {
			foreach (var row in oGUIElements) {
				if (row.Count > 0) {
					GUIElement oGUIElementStart = row[0];
					if (oGUIElementStart.GetType() == typeof(GUIElementLogical)) {
						if ((bool)oGUIElementStart.Value) {
							List<GUIElement> aThisGUIElements = new List<GUIElement> { };
							foreach (var elem in row) {
								if (elem != oGUIElementStart) {
									// Membership checks keep each element saved once, even when it
									// is both in the row and a child of a check box in it.
									if (aThisGUIElements.Contains(elem) == false) {
										aThisGUIElements.Add(elem);
										if (elem.GetType() == typeof(GUIElementLogical)) {
											GUIElementLogical oGUIElementHelp = (GUIElementLogical)elem;
											// Children may sit in other rows, and they are saved
											// here as part of this row.
											uint nCount = ALen((__Array)(oGUIElementHelp.ChildrenElementsEnabledAndDisabled));
											for (int nCounter = 1; nCounter <= nCount; nCounter++) {
												GUIElement oGUIChild = (GUIElement)__Usual.ToObject(((__Array)(oGUIElementHelp.ChildrenElementsEnabledAndDisabled)).__GetElement(nCounter - 1));
												if (aThisGUIElements.Contains(oGUIChild) == false) {
													aThisGUIElements.Add(oGUIChild);
												}
											}
										}
									}
								}
							}
							foreach (var elemThis in aThisGUIElements) {
								// Collected elements are saved through
								// SaveValueToManagerNotLoaded, not the save path used in
								// single-edit mode.
								elemThis.SaveValueToManagerNotLoaded(oFieldDataManager);
							}
						}
					}
				}
			}
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void SetDefaultValues(params __Usual[] a) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					elem.SetDefaultVal();
				}
			}
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void SetFirstTabControl(params __Usual[] a) {
			// Tries rows from the top and stops at the first one that takes focus. If no row can
			// take it, nothing is focused.
			for (int nCounter = 1; nCounter <= oGUIElements.Count; nCounter++) {
				if (SetRowFocus((uint)nCounter))
					break;
			}
		}
		public virtual void SetReadOnly(bool lValue) {
			foreach (var row in oGUIElements) {
				foreach (var elem in row) {
					elem.SetReadOnly(lValue);
				}
			}
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void UpdateEnableDisableByControls(params __Usual[] a) {
			uint nCounter;
			uint nCounterH2;
			// Captured once, so the fallback scan covers the rows that existed when the method
			// started.
			uint nRowCount = (uint)oGUIElements.Count;

			// Counts up before each row, so it holds the current row's 1-based number for
			// _AddElementToLogic.
			nCounter = 0u;
			foreach (var oGUIRow in oGUIElements) {
				nCounter++;
				foreach (var oGUIElement in oGUIRow) {
					if (IsInstanceOf(oGUIElement, "GUIELEMENTFIXEDTEXT"))
						continue;

					FieldCache oFieldCache = oGUIElement.FieldCache;
					if (!Empty(__Usual.op_Implicit(oFieldCache))) {
						if (oFieldCache.EnabledDisabledBy != null && oFieldCache.EnabledDisabledBy.Length > 0) {
							// The element's own row is tried first. If that fails, every row from
							// the first is scanned, which checks the own row again. If no check
							// box matches, the element stays unattached.
							if (_AddElementToLogic(nCounter, oGUIElement, oFieldCache.EnabledDisabledBy) == false) {
								for (nCounterH2 = 1; nCounterH2 <= nRowCount; nCounterH2++) {
									if (_AddElementToLogic(nCounterH2, oGUIElement, oFieldCache.EnabledDisabledBy)) {
										break;
									}
								}
							}
						}
					}
				}
			}
			// In multiple-edit mode, each row led by a check box also adopts its other elements
			// that have no rule of their own, including those with an empty FieldCache. This is
			// what lets SaveToManagerMultipleMode reach them through the check box.
			if (MultipleEditMode) {
				foreach (var oGUIRow in oGUIElements) {
					if (oGUIRow.Count > 0) {
						GUIElement oGUIElementStart = oGUIRow[0];
						if (oGUIElementStart.GetType() == typeof(GUIElementLogical)) {
							GUIElementLogical oGUIElementLogical = (GUIElementLogical)(oGUIElementStart);
							foreach (var oGUIElement in oGUIRow) {
								if (oGUIElement != oGUIElementLogical && (Empty(__Usual.op_Implicit(oGUIElement.FieldCache))
																			|| oGUIElement.FieldCache.EnabledDisabledBy == null
																			|| oGUIElement.FieldCache.EnabledDisabledBy.Length == 0)) {
									oGUIElementLogical.AddChild((object)oGUIElement);
								}
							}
						}
					}
				}
			}
		}

		#endregion

	}
}
