/*
 * Builds an advanced search dialog out of stacked rows, each row holding a field chooser, an
 * operator combo, a value editor and remove and add buttons. Each row is kept in aSelectionRows
 * with the chosen search attribute in its first cell. ListBoxSelect routes a field choice to
 * LoadSearchAttribute, an operator choice to _OperatorValueSelected and a saved filter choice to
 * _SavedFilterSelected, while ButtonClick removes rows. _BuildQueryParts turns every filled row
 * into a SearchViewWindowResult of join and where parts, which Search keeps for
 * SearchBuilderResult and SaveFilter stores under a name. Subclasses must fill aSearchFields in
 * BuildSearchFields and must set oManager before Show, because LoadSavedFilters reads its saved
 * searches.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
using LibraryFunctions = global::Library.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class AbstractSearchViewWindow : DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, ...) as the managers' GetAdvancedSearch and the report and Excel option windows
		/// make the advanced search: the scope joining the rows (AND, the default, or OR), the first search row over the
		/// fields BuildSearchFields gives, the saved filters box with its description and its Save and Delete buttons,
		/// Search and Cancel. Search, Save and Delete stay disabled until a row or a saved filter is chosen. The
		/// subclasses give the manager whose saved searches the box lists and whose kind a saved filter gets.
		/// </summary>
		public AbstractSearchViewWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The project comes from the second argument and is null when fewer than two arguments
			// are passed or that argument is not a Project.
			oProject = args != null && args.Length > 1 ? __Usual.ToObject(args[1]) as Project : null;
			// A row holds the attribute chosen, then the five elements AddNewSelectionRow draws, in drawing order.
			SEARCH_ATTRIB_INDEX = 1;
			FIELD_INDEX = 2;
			OPERATOR_INDEX = 3;
			VALUE_INDEX = 4;
			REMOVE_INDEX = 5;
			ADD_INDEX = 6;
			// Starts empty: AddNewSelectionRow treats a length of zero as the first row, and only
			// then computes the column widths and the field list.
			aSelectionRows = new __Array(new __Usual[0]);
			Caption = Languages.Language.GetLang("LANG_SEARCH");
			Size = new Dimension(700, 420);
			// Y grows upward in this layout. The scope radio is drawn at the canvas height minus
			// 10, near the top, while Search and Cancel sit at y 10 at the bottom.
			int nHeight = (int)RT.IVarGet(__Usual.ToObject(CanvasArea), "Height");

			// _BuildQueryParts joins each row's condition with the trimmed value: AND or OR.
			oScopeGE = new GUIElementRadio(new __Array(new __Usual[] {
				new __Array(new __Usual[] { Languages.Language.GetLang("LANG_AND"), " AND " }),
				new __Array(new __Usual[] { Languages.Language.GetLang("LANG_OR"), " OR " }) }), "", false, "", 3);
			// The values keep their surrounding spaces so they can join conditions as they are;
			// the check in AddNewSelectionRow compares against " OR " with the spaces.
			oScopeGE.DefaultVal = " AND ";
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(_AsUsual(oScopeGE));
			oDrawer.Draw(_AsUsual(this), _AsUsual(new Point(10, nHeight - 10)));

			oSavedFiltersCB = new ComboBox(this, 110, new Point(10, 70), new Dimension(300, 200), 3u);
			oSavedFiltersCB.Show();
			oSaveFilterPB = new PushButton(this, 111, new Point(320, 70), new Dimension(120, 24));
			// The button symbols carry the names of the SaveFilter, DeleteFilter, Search and
			// Cancel methods below.
			oSaveFilterPB.HyperLabel = new HyperLabel(new __Symbol("SAVEFILTER"), Languages.Language.GetLang("LANG_SAVE_FILTER"));
			oSaveFilterPB.Show();
			oDeleteFilterPB = new PushButton(this, 112, new Point(450, 70), new Dimension(120, 24));
			oDeleteFilterPB.HyperLabel = new HyperLabel(new __Symbol("DELETEFILTER"), Languages.Language.GetLang("LANG_DELETE_FILTER"));
			oDeleteFilterPB.Show();
			oSavedFilterDesc = new FixedText(this, -1, new Point(10, 45), new Dimension(660, 20), "");
			oSearchPB = new PushButton(this, 1, new Point(500, 10), new Dimension(80, 24));
			oSearchPB.HyperLabel = new HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
			oSearchPB.Show();
			PushButton oCancelPB = new PushButton(this, 2, new Point(590, 10), new Dimension(80, 24));
			oCancelPB.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
			oCancelPB.Show();
			oSearchPB.Disable();
			oSaveFilterPB.Disable();
			oDeleteFilterPB.Disable();
			oSavedFilterDesc.Hide();

			// Must run before AddNewSelectionRow, because the first row builds its field combo
			// from aSearchFields; the base version leaves that list empty, so the combo only
			// offers the prompt entry.
			BuildSearchFields();
			AddNewSelectionRow();
		}
		/// <summary>
		/// Holds " AND " or " OR ", trimmed by _BuildQueryParts before it is passed as the joining
		/// word for each condition.
		/// </summary>
		protected GUIElementRadio oScopeGE;
		protected GUIElementRadio oTopCriteriaSelectionGE;
		protected PushButton oSearchPB;
		protected Project oProject;
		/// <summary>
		/// One array per row: the chosen AbstractSearchAttribute, or NIL while no field is chosen,
		/// followed by the row's five GUI elements at the indices set in the constructor.
		/// </summary>
		protected __Array aSelectionRows;
		/// <summary>
		/// Pairs of display text and attribute, headed by the prompt entry with NIL; built once for
		/// the first row and shared by the field combos of all later rows.
		/// </summary>
		protected __Array aSearchFieldsCBValues;
		protected ComboBox oSavedFiltersCB;
		protected PushButton oSaveFilterPB;
		protected PushButton oDeleteFilterPB;
		/// <summary>
		/// Supplies SavedSearches, SavedSearchType and ResetSavedSearches; it is not assigned here,
		/// so it must be set before Show, SaveFilter or Search.
		/// </summary>
		protected Manager oManager;
		protected FixedText oSavedFilterDesc;
		/// <summary>
		/// When true, the field column is a read-only text element, and Search and Cancel end the
		/// dialog of the owner's owner instead of this one.
		/// </summary>
		protected bool lUsedAsDynSearchSubWin;
		/// <summary>
		/// One-based column positions inside a row array, read and written through _GetCell and
		/// _SetCell.
		/// </summary>
		protected uint SEARCH_ATTRIB_INDEX;
		protected uint FIELD_INDEX;
		protected uint OPERATOR_INDEX;
		protected uint VALUE_INDEX;
		protected uint REMOVE_INDEX;
		protected uint ADD_INDEX;

		/// <summary>
		/// Either the chosen saved filter or the result Search built; cleared whenever a row's
		/// field changes, so a changed row is never searched through a stale saved filter.
		/// </summary>
		protected SearchViewWindowResult oResult;
		protected __Array aSearchFields;

		/// <summary>
		/// Converts the one-based row and column to the zero-based pair the two-level element
		/// access needs, e.g. row 1 with FIELD_INDEX 2 reads element [0, 1].
		/// </summary>
		private __Usual _GetCell(uint nRow, uint nCol)
		{
			return aSelectionRows.__GetElement(new int[] { (int)nRow - 1, (int)nCol - 1 });
		}

		private void _SetCell(uint nRow, uint nCol, __Usual uValue)
		{
			aSelectionRows.__SetElement(uValue, new int[] { (int)nRow - 1, (int)nCol - 1 });
		}

		/// <summary>
		/// Wraps any object in a __Usual so it can be passed to the late-bound runtime calls and to
		/// RT.Empty.
		/// </summary>
		private static __Usual _AsUsual(object oValue)
		{
			return __Usual.op_Implicit(oValue);
		}

		/// <summary>
		/// Rows whose first cell is not a search attribute, because no field was chosen yet or the
		/// row was cleared, are skipped and add nothing to the result.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual SearchViewWindowResult _BuildQueryParts(params __Usual[] aArgs)
		{
			SearchViewWindowResult oRes = new SearchViewWindowResult(0, oProject);
			AbstractSearchAttribute oSearchAttribute;
			string cQuery = "";
			string cWhere = "";
			__Array aParams;
			uint nRows = RT.ALen(aSelectionRows);

			for (uint nRow = 1; nRow <= nRows; nRow++)
			{
				if (RT.IsInstanceOfUsual(_GetCell(nRow, SEARCH_ATTRIB_INDEX), "ABSTRACTSEARCHATTRIBUTE"))
				{
					oSearchAttribute = (AbstractSearchAttribute)__Usual.ToObject(_GetCell(nRow, SEARCH_ATTRIB_INDEX));

					// Each part gets a fresh parameter array, so the parameters of the left join,
					// the join and the where condition stay apart.
					aParams = new __Array(new __Usual[0]);
					cQuery = oSearchAttribute.GetFromLeftJoinClause(aParams);
					oRes.AddLeftFromPart(cQuery, aParams);

					aParams = new __Array(new __Usual[0]);
					cQuery = oSearchAttribute.GetFromJoinClause(aParams);
					oRes.AddFromPart(cQuery, aParams);

					aParams = new __Array(new __Usual[0]);
					object oOperator = __Usual.ToObject(_GetCell(nRow, OPERATOR_INDEX));
					object oValue = __Usual.ToObject(_GetCell(nRow, VALUE_INDEX));
					// The operator and the value are read late-bound through their Value and VALUE
					// properties, so a value element replaced by _OperatorValueSelected or
					// LoadSearchAttribute is read just the same.
					cWhere = oSearchAttribute.GetWhereCondition(aParams,
						(string)RT.IVarGet(oOperator, "Value"),
						RT.IVarGet(oValue, "VALUE"));
					// Besides the SQL condition, the result gets the trimmed scope word ("AND" or
					// "OR"), the attribute name, the operator's shown text in lower case and the
					// value's shown text trimmed.
					oRes.AddWhereCondition(RT.AllTrim((string)oScopeGE.Value),
						cWhere,
						aParams,
						oSearchAttribute.Name,
						RT.Lower((string)RT.IVarGet(__Usual.ToObject(RT.IVarGet(oOperator, "Control")), "TextValue")),
						RT.AllTrim(RT.AsString(RT.IVarGet(__Usual.ToObject(RT.IVarGet(oValue, "Control")), "TextValue"))));
				}
			}

			// Reads oManager, which must be set by this point.
			oRes.SavedReportType = oManager.SavedSearchType;
			return oRes;
		}

		/// <summary>
		/// Resets one row to its unchosen state: the field combo goes back to item 1 (the prompt)
		/// or the field text is cleared, the operator and value are emptied and locked, the
		/// attribute cell becomes NIL and the add button is locked.
		/// </summary>
		public virtual void _ClearSearchRow(uint nRow)
		{
			GUIElement oCEField, oCEValue;
			GUIElementComboBox oCEOper;
			ComboBox cb = null;
			bool lIsCB = false;

			oCEField = (GUIElement)__Usual.ToObject(_GetCell(nRow, FIELD_INDEX));
			oCEOper = (GUIElementComboBox)__Usual.ToObject(_GetCell(nRow, OPERATOR_INDEX));
			oCEValue = (GUIElement)__Usual.ToObject(_GetCell(nRow, VALUE_INDEX));

			if (RT.IsInstanceOfUsual(_AsUsual(oCEField), "GUIELEMENTCOMBOBOX"))
			{
				lIsCB = true;
				cb = (ComboBox)oCEField.Control;
			}

			if (lIsCB)
			{
				cb.CurrentItemNo = 1;
			}
			else
			{
				oCEField.Clear();
			}

			oCEOper.Clear();
			oCEOper.SetReadOnly(true);

			oCEValue.Clear();
			oCEValue.SetReadOnly(true);

			_SetCell(nRow, SEARCH_ATTRIB_INDEX, _AsUsual(null));

			// The add element is held as a __Usual in the row, so SetReadOnly is sent late-bound.
			RT.__InternalSend(_GetCell(nRow, ADD_INDEX), "SetReadOnly", new __Usual[] { true });

			// Save and Search are turned off only when no row has an attribute left; the Delete
			// button and oResult are not touched here.
			uint nRows = RT.ALen(aSelectionRows);
			bool lNoSearchfields = true;
			for (uint n = 1; n <= nRows; n++)
			{
				if (!RT.Empty(_GetCell(n, SEARCH_ATTRIB_INDEX)))
				{
					lNoSearchfields = false;
					break;
				}
			}

			if (lNoSearchfields)
			{
				oSaveFilterPB.Disable();
				oSearchPB.Disable();
			}
		}

		/// <summary>
		/// Keeps only the last row's add button visible and locks the first row's remove button
		/// while it is the only row. With two rows, row 1's remove is enabled, row 1's add is
		/// hidden and row 2's add is shown. Runs after every add and remove.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void _EnableDisableLastButtons(params __Usual[] aArgs)
		{
			uint nRows = RT.ALen(aSelectionRows);
			GUIElementButton oCtrl;

			if (nRows == 1)
			{
				oCtrl = (GUIElementButton)__Usual.ToObject(_GetCell(1, REMOVE_INDEX));
				oCtrl.Disable();
			}
			if (nRows == 2)
			{
				oCtrl = (GUIElementButton)__Usual.ToObject(_GetCell(1, REMOVE_INDEX));
				oCtrl.Enable();
			}

			if (nRows >= 2)
			{
				oCtrl = (GUIElementButton)__Usual.ToObject(_GetCell(nRows - 1, ADD_INDEX));
				oCtrl.Hide();
			}

			// The row count is at least one here, as the constructor always adds a first row.
			oCtrl = (GUIElementButton)__Usual.ToObject(_GetCell(nRows, ADD_INDEX));
			oCtrl.SelectButton.Show();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void AddNewSelectionRow(params __Usual[] aArgs)
		{
			DrawerProperties oProp = new DrawerProperties();
			DynamicGUIDrawer oDrawer;
			GUIElement cw;
			GUIElementComboBox cw2;
			GUIElementText tw1;
			GUIElementButton pbRemove, pbAdd;
			AbstractSearchAttribute oSearchAttribute;

			uint nRows = RT.ALen(aSelectionRows);
			int nAbsLeft;
			int nValueWidth, nWidth2, nWidth3, nWidth4;

			// The first row derives its layout from the canvas. The value stored in nAbsLeft
			// serves as the y of the row: the height minus 60, just below the scope radio. The
			// width left after a margin of 20, four element spacings and 40 for the two 20-pixel
			// buttons is split 37, 23 and 40 percent; a width of 600 gives 222, 138 and 240.
			if (nRows == 0)
			{
				nAbsLeft = (int)(RT.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 40 - 20);
				nValueWidth = (int)(RT.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 20 - (4 * oProp.HorizontalSpacingBetweenElements) - 40);

				nWidth2 = (int)((__VOFloat)nValueWidth * new __VOFloat(0.37, 0, 2));
				nWidth3 = (int)((__VOFloat)nValueWidth * new __VOFloat(0.23, 0, 2));
				nWidth4 = (int)((__VOFloat)nValueWidth * new __VOFloat(0.4, 0, 2));

				aSearchFieldsCBValues = new __Array(new __Usual[] {
					new __Array(new __Usual[] { Languages.Language.GetLang("LANG_CHOOSE_SEARCH_FIELD"), _AsUsual(null) }) });

				uint nFields = RT.ALen(aSearchFields);
				for (uint n = 1; n <= nFields; n++)
				{
					// Only search attributes and separators enter the combo; any other entry of
					// aSearchFields is skipped. A separator gets a dashed line with NIL, so
					// choosing it clears the row.
					if (RT.IsInstanceOfUsual(aSearchFields.__GetElement((int)n - 1), "ABSTRACTSEARCHATTRIBUTE"))
					{
						oSearchAttribute = (AbstractSearchAttribute)__Usual.ToObject(aSearchFields.__GetElement((int)n - 1));
						RT.AAdd(aSearchFieldsCBValues, new __Array(new __Usual[] { oSearchAttribute.Name, _AsUsual(oSearchAttribute) }));
					}
					else if (RT.IsInstanceOfUsual(aSearchFields.__GetElement((int)n - 1), "SEARCHSEPARATORATTRIBUTE"))
					{
						RT.AAdd(aSearchFieldsCBValues, new __Array(new __Usual[] { "-----------------------------------------------------------------", _AsUsual(null) }));
					}
				}
			}
			else
			{
				// Later rows reuse the previous row's widths so the columns line up, and take its
				// field's y minus 2 as their own y.
				GUIElement oPrev = (GUIElement)__Usual.ToObject(_GetCell(nRows, FIELD_INDEX));

				nAbsLeft = oPrev.Origin.Y - 2;
				nWidth2 = oPrev.Size.Width;
				nWidth3 = (int)RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(_GetCell(nRows, OPERATOR_INDEX)), "Size")), "Width");
				nWidth4 = (int)RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(_GetCell(nRows, VALUE_INDEX)), "Size")), "Width");
			}

			// In sub-window mode the field cannot be chosen by hand; the text is set only by
			// LoadSearchAttribute with lForceAdd.
			if (lUsedAsDynSearchSubWin)
			{
				cw = new GUIElementText(_AsUsual(new Dimension(nWidth2, 20)));
				cw.SetAlwaysReadOnly(true);
			}
			else
			{
				cw = new GUIElementComboBox(aSearchFieldsCBValues, 4, _AsUsual(new Dimension(nWidth2, 20)), "", false);
			}
			cw.DefaultVal = Languages.Language.GetLang("LANG_CHOOSE_SEARCH_FIELD");

			// The operator combo starts empty and locked, and the value text starts locked;
			// LoadSearchAttribute fills and unlocks them once a field is chosen.
			cw2 = new GUIElementComboBox(new __Array(new __Usual[0]), 4, _AsUsual(new Dimension(nWidth3, 20)), "", false);
			cw2.SetReadOnly(true);

			tw1 = new GUIElementText(_AsUsual(new Dimension(nWidth4, 20)));
			tw1.SetReadOnly(true);

			// The remove button names no method; ButtonClick finds it through the REMOVE_INDEX
			// column instead.
			pbRemove = new GUIElementButton("", 3, "-", "", _AsUsual(new Dimension(20, 20)));
			// The add button names AddNewSelectionRow and stays locked until this row has a field.
			pbAdd = new GUIElementButton("AddNewSelectionRow", 3, "+", "", _AsUsual(new Dimension(20, 20)));
			pbAdd.SetReadOnly(true);

			oDrawer = new DynamicGUIDrawer(_AsUsual(oProp));
			oDrawer.Add(new __Array(new __Usual[] { _AsUsual(cw), _AsUsual(cw2), _AsUsual(tw1), _AsUsual(pbRemove), _AsUsual(pbAdd) }));
			oDrawer.Draw(_AsUsual(this), _AsUsual(new Point(10, nAbsLeft)));

			// The stored row is the NIL attribute cell followed by the five drawn elements, in the
			// order they were added to the drawer, which must match FIELD_INDEX through ADD_INDEX.
			RT.AAdd(aSelectionRows, LibraryFunctions.ArrayMerge(new __Array(new __Usual[] { _AsUsual(null) }), (__Array)oDrawer.GUIElements.__GetElement(0)));

			// When the second row is added while the scope is OR, the value is noted before
			// _EnableDisableLastButtons and set again afterwards, so the OR scope stays in place.
			bool lWithOrBis = false;
			if (nRows == 1 && oScopeGE.Value == " OR ")
			{
				lWithOrBis = true;
			}

			_EnableDisableLastButtons();
			if (lWithOrBis)
			{
				oScopeGE.Value = " OR ";
			}
		}

		/// <summary>
		/// Returns the one-based row whose element in the given column contains the control, or 0
		/// for an empty control or no match; callers use 0 to mean the control is not part of that
		/// column.
		/// </summary>
		public virtual uint _GetRowIndexFromControl(Control oCon, uint nColToSearch)
		{
			GUIElement oCE;
			uint nRows;

			if (RT.Empty(_AsUsual(oCon)))
			{
				return 0;
			}

			nRows = RT.ALen(aSelectionRows);
			for (uint n = 1; n <= nRows; n++)
			{
				oCE = (GUIElement)__Usual.ToObject(_GetCell(n, nColToSearch));
				if (oCE.ContainsControl(oCon))
				{
					return n;
				}
			}
			return 0;
		}

		/// <summary>
		/// A null argument means no saved filter: oResult is cleared so Search builds from the
		/// rows. Save and Search are enabled if any row has a field; otherwise only Search is
		/// disabled. Delete is disabled, the description is hidden and the combo returns to its
		/// prompt item.
		/// </summary>
		public virtual void _SavedFilterSelected(SearchViewWindowResult oRes)
		{
			if (RT.Empty(_AsUsual(oRes)))
			{
				oResult = null;

				uint nRows = RT.ALen(aSelectionRows);
				bool lNoSearchfields = true;
				for (uint n = 1; n <= nRows; n++)
				{
					if (!RT.Empty(_GetCell(n, SEARCH_ATTRIB_INDEX)))
					{
						lNoSearchfields = false;
						break;
					}
				}

				if (!lNoSearchfields)
				{
					oSaveFilterPB.Enable();
					oSearchPB.Enable();
				}
				else
				{
					oSearchPB.Disable();
				}
				oDeleteFilterPB.Disable();
				oSavedFilterDesc.Hide();
				oSavedFiltersCB.CurrentItemNo = 1;
			}
			else
			{
				// With a saved filter, Search uses this stored result instead of the rows, and
				// Save stays off because the filter is already stored.
				oResult = oRes;
				oSaveFilterPB.Disable();
				oDeleteFilterPB.Enable();
				oSavedFilterDesc.Show();
				oSavedFilterDesc.TextValue = oResult.WhereConditionDescription;
				oSearchPB.Enable();
			}
		}

		/// <summary>
		/// Swaps the value editor when the chosen operator needs another kind of input. The old
		/// element is hidden, not removed. The new one is drawn at its x and at the operator's y
		/// plus height, and replaces it in the row so later reads use it.
		/// </summary>
		public virtual void _OperatorValueSelected(uint nRow)
		{
			AbstractSearchAttribute oAbsSea;
			GUIElement oTEOpe, oPrevGE, oNewGE;
			Dimension oSize;
			DynamicGUIDrawer oDrawer;
			bool lValueIsNull = false, lValueIsNotNull = false;

			oAbsSea = (AbstractSearchAttribute)__Usual.ToObject(_GetCell(nRow, SEARCH_ATTRIB_INDEX));
			oTEOpe = (GUIElement)__Usual.ToObject(_GetCell(nRow, OPERATOR_INDEX));
			oPrevGE = (GUIElement)__Usual.ToObject(_GetCell(nRow, VALUE_INDEX));

			if (oAbsSea.ValueFieldType == ValueFieldType.DATEORREL)
			{
				// For dates, "IS NULL" turns a non-fixed-text editor into a "not set" text, and
				// any other operator turns that text back into a date picker that defaults to
				// today. When the editor already matches, nothing is redrawn.
				lValueIsNull = oTEOpe.Value == "IS NULL" && !RT.IsInstanceOfUsual(_AsUsual(oPrevGE), "GUIELEMENTFIXEDTEXT");

				lValueIsNotNull = !(oTEOpe.Value == "IS NULL") && RT.IsInstanceOfUsual(_AsUsual(oPrevGE), "GUIELEMENTFIXEDTEXT");

				if (lValueIsNull || lValueIsNotNull)
				{
					oSize = new Dimension(oPrevGE.Size.Width, oPrevGE.Size.Height);
					oPrevGE.Hide();

					if (lValueIsNull)
					{
						oNewGE = new GUIElementFixedText(Languages.Language.GetLang("LANG_NOTSET"));
					}
					else
					{
						oNewGE = new GUIElementDateTimePicker(__Usual._NIL, __Usual._NIL, __Usual._NIL, _AsUsual(oSize));
						oNewGE.DefaultVal = RT.Today();
					}

					oDrawer = new DynamicGUIDrawer();
					oDrawer.Add(_AsUsual(oNewGE));
					oDrawer.Draw(_AsUsual(this), _AsUsual(new Point(oPrevGE.Origin.X, oTEOpe.Origin.Y + oTEOpe.Size.Height)));

					_SetCell(nRow, VALUE_INDEX, _AsUsual(oNewGE));
				}
			}
			else if (oAbsSea.ValueFieldType == ValueFieldType.NUMBFIXED)
			{
				// For fixed numbers, "=" and "<>" choose from ValueOptions in a combo, and every
				// other operator takes free text.
				bool lToComboBox = (oTEOpe.Value == "=" || oTEOpe.Value == "<>") && !RT.IsInstanceOfUsual(_AsUsual(oPrevGE), "GUIELEMENTCOMBOBOX");
				bool lToText = __Usual.__InexactNotEquals(oTEOpe.Value, "=") && __Usual.__InexactNotEquals(oTEOpe.Value, "<>") && RT.IsInstanceOfUsual(_AsUsual(oPrevGE), "GUIELEMENTCOMBOBOX");

				if (lToComboBox || lToText)
				{
					oSize = new Dimension(oPrevGE.Size.Width, oPrevGE.Size.Height);
					oPrevGE.Hide();

					if (lToComboBox)
					{
						oNewGE = new GUIElementComboBox(oAbsSea.ValueOptions, 4, _AsUsual(oSize), "", false);
					}
					else
					{
						oNewGE = new GUIElementText(_AsUsual(oSize));
					}

					oDrawer = new DynamicGUIDrawer();
					oDrawer.Add(_AsUsual(oNewGE));
					oDrawer.Draw(_AsUsual(this), _AsUsual(new Point(oPrevGE.Origin.X, oTEOpe.Origin.Y + oTEOpe.Size.Height)));

					if (lToComboBox)
					{
						ComboBox oC2 = (ComboBox)oNewGE.Control;
						// The new combo is set to its first option so the value is not left empty.
						oC2.CurrentItemNo = 1;
					}
					_SetCell(nRow, VALUE_INDEX, _AsUsual(oNewGE));
				}
			}
		}

		/// <summary>
		/// The base handler runs first; this override then only handles clicks on a row's remove
		/// button.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ButtonClick(params __Usual[] aArgs)
		{
			__Usual oControlEvent = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				oControlEvent = aArgs[0];
			}
			base.ButtonClick(oControlEvent);

			uint nRow = _GetRowIndexFromControl((Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control")), REMOVE_INDEX);
			if (nRow != 0)
			{
				RemoveSelectionRow(nRow);
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Subclasses override this to fill aSearchFields with AbstractSearchAttribute and
		/// SearchSeparatorAttribute entries, the only kinds AddNewSelectionRow shows; the base
		/// version logs an error and leaves the list empty.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildSearchFields(params __Usual[] aArgs)
		{
			LibraryFunctions.DebugOutput("ERROR: must be overwritten");
			aSearchFields = new __Array(new __Usual[0]);
		}

		/// <summary>
		/// Ends with code 0. In sub-window mode the dialog two owners up is ended instead of this
		/// window; oResult is not cleared.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void Cancel(params __Usual[] aArgs)
		{
			if (lUsedAsDynSearchSubWin)
			{
				RT.__InternalSend(RT.IVarGet(__Usual.ToObject(Owner), "Owner"), "EndDialog", new __Usual[] { 0 });
			}
			else
			{
				EndDialog(0);
			}
		}

		/// <summary>
		/// The prompt entry carries NIL, so the method returns when no saved filter is chosen.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DeleteFilter(params __Usual[] aArgs)
		{
			SearchViewWindowResult oRes = (SearchViewWindowResult)__Usual.ToObject(oSavedFiltersCB.Value);

			if (RT.Empty(_AsUsual(oRes)))
			{
				return;
			}

			// The filter is marked for deletion and then saved. Only when saving succeeds are the
			// combo entry removed, the manager's cache of saved searches reset and the controls
			// returned to the no-filter state; on failure the box stays unchanged.
			oRes.Delete();
			if (oRes.Save())
			{
				oSavedFiltersCB.DeleteItem(oSavedFiltersCB.CurrentItemNo);
				oManager.ResetSavedSearches();
				_SavedFilterSelected(null);
			}
		}

		/// <summary>
		/// Events are tried in order against the saved filters combo, then the field column, then
		/// the operator column; events without a control are ignored.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oCE" })]
		public override __Usual ListBoxSelect(params __Usual[] aArgs)
		{
			__Usual oCE = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				oCE = aArgs[0];
			}

			base.ListBoxSelect(oCE);

			if (RT.Empty(oCE) || RT.Empty(RT.IVarGet(__Usual.ToObject(oCE), "Control")))
			{
				return __Usual._NIL;
			}

			__Usual oControl = RT.IVarGet(__Usual.ToObject(oCE), "Control");
			if (oControl == _AsUsual(oSavedFiltersCB))
			{
				_SavedFilterSelected((SearchViewWindowResult)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControl), "Value")));
				return __Usual._NIL;
			}

			uint nRow = _GetRowIndexFromControl((Control)__Usual.ToObject(oControl), FIELD_INDEX);
			if (nRow != 0)
			{
				// The field combo's value is the attribute, or NIL for the prompt and separators,
				// which LoadSearchAttribute turns into a cleared row.
				LoadSearchAttribute((AbstractSearchAttribute)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControl), "Value")), nRow, false);
				return __Usual._NIL;
			}

			// check for operator select
			nRow = _GetRowIndexFromControl((Control)__Usual.ToObject(oControl), OPERATOR_INDEX);
			if (nRow != 0)
			{
				_OperatorValueSelected(nRow);
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Refills the saved filters box from the manager: the prompt with NIL, then one entry per
		/// saved search shown by its Name. It runs on each Show.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void LoadSavedFilters(params __Usual[] aArgs)
		{
			__Array aValues = new __Array(new __Usual[] {
				new __Array(new __Usual[] { Languages.Language.GetLang("LANG_SAVED_FILTER"), _AsUsual(null) }) });
			__Array aSearches = oManager.SavedSearches;
			SearchViewWindowResult oSearch;
			uint nSearches = RT.ALen(aSearches);

			for (uint n = 1; n <= nSearches; n++)
			{
				oSearch = (SearchViewWindowResult)__Usual.ToObject(aSearches.__GetElement((int)n - 1));
				RT.AAdd(aValues, new __Array(new __Usual[] { oSearch.Name, _AsUsual(oSearch) }));
			}

			oSavedFiltersCB.FillUsing(aValues);
			oSavedFiltersCB.CurrentItemNo = 1;
		}

		/// <summary>
		/// Loads the chosen attribute into a row: it unlocks the operator and value, fills the
		/// operators and makes the value editor fit the attribute's ValueFieldType. A row number of
		/// 0 is only logged. An empty attribute or a separator clears the row instead.
		/// </summary>
		public virtual void LoadSearchAttribute(AbstractSearchAttribute oSearchAttribute, uint nRow, bool lForceAdd)
		{
			ComboBox cb = null;
			GUIElement oNewGE = null;
			GUIElement oGEField, oCEValue;
			GUIElementComboBox comboNumbers;
			bool lIsCB = false;
			ValueFieldType vft;
			DynamicGUIDrawer oDrawer;
			Dimension oSize;
			DynamicFieldSearchAttribute oDFS;

			if (nRow == 0)
			{
				LibraryFunctions.DebugOutput("ERROR: Unable to load row: ", nRow);
				return;
			}

			oGEField = (GUIElement)__Usual.ToObject(_GetCell(nRow, FIELD_INDEX));
			comboNumbers = (GUIElementComboBox)__Usual.ToObject(_GetCell(nRow, OPERATOR_INDEX));
			oCEValue = (GUIElement)__Usual.ToObject(_GetCell(nRow, VALUE_INDEX));

			if (RT.IsInstanceOfUsual(_AsUsual(oGEField), "GUIELEMENTCOMBOBOX"))
			{
				lIsCB = true;
				cb = (ComboBox)oGEField.Control;
			}

			if (!RT.Empty(_AsUsual(oSearchAttribute)) && !RT.IsInstanceOf((object)oSearchAttribute, "SEARCHSEPARATORATTRIBUTE"))
			{
				// The attribute is stored before _SavedFilterSelected(null) runs, so that call
				// finds this row filled and enables Save and Search while dropping any chosen
				// saved filter.
				_SetCell(nRow, SEARCH_ATTRIB_INDEX, _AsUsual(oSearchAttribute));
				_SavedFilterSelected(null);
				comboNumbers.SetReadOnly(false);
				oCEValue.SetReadOnly(false);

				// a dynamic field search attribute may still have to load its search attribute
				if (RT.IsInstanceOfUsual(_AsUsual(oSearchAttribute), "DYNAMICFIELDSEARCHATTRIBUTE"))
				{
					oDFS = (DynamicFieldSearchAttribute)oSearchAttribute;
					// Without a field cache, GetSearchAttribute may return a different attribute;
					// an empty answer clears the row. A field combo gets the returned attribute as
					// a new entry, and AddItem's position is used to select it.
					if (RT.Empty(_AsUsual(oDFS.FieldCache)))
					{
						oDFS = oDFS.GetSearchAttribute(this);
						if (RT.Empty(_AsUsual(oDFS)))
						{
							_ClearSearchRow(nRow);
							return;
						}
						if (lIsCB)
						{
							cb.CurrentItemNo = cb.AddItem(oDFS.Name, 0, _AsUsual(oDFS));
						}
						oSearchAttribute = oDFS;
						_SetCell(nRow, SEARCH_ATTRIB_INDEX, _AsUsual(oSearchAttribute));
					}
					else
					{
						// With a cached field, the name is written into the field only when the
						// field is a text element and lForceAdd is set.
						if (lForceAdd && !lIsCB)
						{
							oGEField.Control.TextValue = oDFS.Name;
						}
					}
				}

				cb = (ComboBox)comboNumbers.Control;
				cb.FillUsing(oSearchAttribute.OperatorOptions);
				cb.CurrentItemNo = 1;

				vft = oSearchAttribute.ValueFieldType;
				// A new editor is drawn only when the current one has the wrong type. Since NUMDEC
				// and DOUB share the numeric type, and NUMBFIXED and NUMBSTR share the combo type,
				// switching within a pair keeps the element and only reloads its data below.
				if ((vft == ValueFieldType.TEXT && !RT.IsInstanceOfUsual(_AsUsual(oCEValue), "GUIELEMENTTEXT"))
					|| ((vft == ValueFieldType.NUMBFIXED || vft == ValueFieldType.NUMBSTR) && !RT.IsInstanceOfUsual(_AsUsual(oCEValue), "GUIELEMENTCOMBOBOX"))
					|| ((vft == ValueFieldType.DOUB || vft == ValueFieldType.NUMDEC) && !RT.IsInstanceOfUsual(_AsUsual(oCEValue), "GUIELEMENTNUMERIC"))
					|| (vft == ValueFieldType.DATEORREL && !RT.IsInstanceOfUsual(_AsUsual(oCEValue), "GUIELEMENTDATETIMEPICKER")))
				{
					oSize = new Dimension(oCEValue.Size.Width, oCEValue.Size.Height);
					oCEValue.Hide();

					if (vft == ValueFieldType.NUMBFIXED)
					{
						oNewGE = new GUIElementComboBox(oSearchAttribute.ValueOptions, 4, _AsUsual(oSize), "", false);
					}
					else if (vft == ValueFieldType.NUMBSTR)
					{
						oNewGE = new GUIElementComboBox(oSearchAttribute.ValueOptions, 6, _AsUsual(oSize), "", false);
					}
					else if (vft == ValueFieldType.NUMDEC)
					{
						// Both numeric kinds are 9 wide; NUMDEC has 0 decimals and DOUB has 2,
						// matching the FieldSpecs used when the element is kept.
						oNewGE = new GUIElementNumeric(9, 0, __Usual._NIL, _AsUsual(oSize));
					}
					else if (vft == ValueFieldType.DOUB)
					{
						oNewGE = new GUIElementNumeric(9, 2, __Usual._NIL, _AsUsual(oSize));
					}
					else if (vft == ValueFieldType.DATEORREL)
					{
						oNewGE = new GUIElementDateTimePicker(__Usual._NIL, __Usual._NIL, __Usual._NIL, _AsUsual(oSize));
						oNewGE.DefaultVal = RT.Today();
					}
					else if (vft == ValueFieldType.TEXT)
					{
						oNewGE = new GUIElementText(_AsUsual(oSize));
					}

					oDrawer = new DynamicGUIDrawer();
					oDrawer.Add(_AsUsual(oNewGE));
					oDrawer.Draw(_AsUsual(this), _AsUsual(new Point(oCEValue.Origin.X, comboNumbers.Origin.Y + comboNumbers.Size.Height)));

					// A new combo is set to its first value, as is a reused one below.
					if (RT.IsInstanceOfUsual(_AsUsual(oNewGE), "GUIELEMENTCOMBOBOX"))
					{
						cb = (ComboBox)oNewGE.Control;
						cb.CurrentItemNo = 1;
					}

					_SetCell(nRow, VALUE_INDEX, _AsUsual(oNewGE));
				}
				else // the gui element type of the value is the same, only load the additional data
				{
					if (vft == ValueFieldType.NUMBFIXED || vft == ValueFieldType.NUMBSTR)
					{
						cb = (ComboBox)oCEValue.Control;
						cb.FillUsing(oSearchAttribute.ValueOptions);
						cb.CurrentItemNo = 1;
					}
					else if (vft == ValueFieldType.NUMDEC)
					{
						oCEValue.Control.FieldSpec = _AsUsual(new FieldSpec(_AsUsual(new HyperLabel(new __Symbol("FIELDSPEC"), "", "", "")), "N", 9, 0));
					}
					else if (vft == ValueFieldType.DOUB)
					{
						oCEValue.Control.FieldSpec = _AsUsual(new FieldSpec(_AsUsual(new HyperLabel(new __Symbol("FIELDSPEC"), "", "", "")), "N", 9, 2));
					}
				}

				// the ADD button
				RT.__InternalSend(_GetCell(nRow, ADD_INDEX), "SetReadOnly", new __Usual[] { false });
				oSearchPB.Enable();
			}
			else
			{
				_ClearSearchRow(nRow);
			}
		}

		/// <summary>
		/// Counts every row, including rows without a field.
		/// </summary>
		public virtual uint NumberOfSelectionRows
		{
			get
			{
				return RT.ALen(aSelectionRows);
			}
		}

		/// <summary>
		/// Hides the row's elements from FIELD_INDEX on, skipping the attribute cell, and moves
		/// each later row up by 23. Window updates are locked during the moves and unlocked by
		/// passing null. The elements are hidden, not destroyed.
		/// </summary>
		public virtual unsafe void RemoveSelectionRow(uint nRowIndex)
		{
			GUIElement oCE;
			uint nCols, nRows;
			uint i, j;
			uint nMovHeight;

			nCols = RT.ALen((__Array)aSelectionRows.__GetElement((int)nRowIndex - 1));

			for (i = FIELD_INDEX; i <= nCols; i++)
			{
				oCE = (GUIElement)__Usual.ToObject(_GetCell(nRowIndex, i));
				oCE.Hide();
			}

			nMovHeight = 23;
			nRows = RT.ALen(aSelectionRows);

			Win32.LockWindowUpdate(this.Handle());

			for (i = nRowIndex + 1; i <= nRows; i++)
			{
				for (j = FIELD_INDEX; j <= nCols; j++)
				{
					oCE = (GUIElement)__Usual.ToObject(_GetCell(i, j));
					oCE.MoveY((int)nMovHeight);
				}
			}
			Win32.LockWindowUpdate(null);

			// ADel shifts the later rows down one place and leaves NIL in the last slot, which
			// ASize then cuts off. Removing row 2 of 3 leaves the array as rows 1 and 3.
			RT.ADel(aSelectionRows, nRowIndex);
			RT.ASize(aSelectionRows, nRows - 1);

			_EnableDisableLastButtons();
		}

		/// <summary>
		/// Asks for a name until a non-blank one is given; cancelling the dialog (any result but 1)
		/// returns without saving. A blank name shows an error and asks again.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void SaveFilter(params __Usual[] aArgs)
		{
			DynamicGUIDialog oDIA;
			string cName = "";
			__Array aValues;

			while (true)
			{
				oDIA = new DynamicGUIDialog(_AsUsual(this), 1, Languages.Language.GetLang("LANG_DESCRIPTION"),
					new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NAME") }),
					new __Array(new __Usual[] { "C" }),
					new __Array(new __Usual[] { "" }),
					__Usual._NIL,
					new __Array(new __Usual[] { 200 }),
					new __Array(new __Usual[] { 200 }));

				oDIA.Show();

				if (oDIA.Result == 1)
				{
					aValues = oDIA.Values;
					cName = RT.AllTrim(RT.AsString(aValues.__GetElement(0)));
					if (RT.Empty(cName))
					{
						new ErrorBox(__Usual._NIL, Languages.Language.GetLang("LANG_YOU_MUST_ENTER_NAME")).Show();
					}
					else
					{
						break;
					}
				}
				else
				{
					return;
				}
			}

			// The saved filter is always built from the current rows, not from oResult.
			SearchViewWindowResult oNewRes = _BuildQueryParts();

			oNewRes.Name = cName;

			// Only after a successful save is the new entry added and selected, and the manager's
			// cache of saved searches reset so the next LoadSavedFilters lists it.
			if (oNewRes.Save())
			{
				oSavedFiltersCB.CurrentItemNo = oSavedFiltersCB.AddItem(cName, 0, _AsUsual(oNewRes));
				oManager.ResetSavedSearches();
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void Search(params __Usual[] aArgs)
		{
			// A chosen saved filter is searched as stored; otherwise the rows are built into a
			// result now.
			if (RT.Empty(_AsUsual(oResult)))
			{
				oResult = _BuildQueryParts();
			}

			if (lUsedAsDynSearchSubWin)
			{
				RT.__InternalSend(RT.IVarGet(__Usual.ToObject(Owner), "Owner"), "EndDialog", new __Usual[] { 1 });
			}
			else
			{
				EndDialog(1);
			}
		}

		/// <summary>
		/// Read by the caller after the dialog ends with 1. Cancel does not clear it, so after
		/// Cancel it may still hold a chosen saved filter.
		/// </summary>
		public virtual SearchViewWindowResult SearchBuilderResult
		{
			get
			{
				return oResult;
			}
		}

		[ClipperCallingConvention(new string[] { "kShowState" })]
		public override __Usual Show(params __Usual[] aArgs)
		{
			__Usual kShowState = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				kShowState = aArgs[0];
			}
			// The saved filters are loaded here, not in the constructor, because oManager is not
			// set there.
			LoadSavedFilters();

			return base.Show(kShowState);
		}
	}
}
