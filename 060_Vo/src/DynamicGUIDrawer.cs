/*
 * Lays out GUI elements in a grid on a window and draws them. Rows are collected into
 * aGUIElements, which is an array of row arrays. Rows come either directly through Add and AddRows
 * or are built from flag, group and field caches by the AddGroupCache family. Draw first measures
 * every row into aRowHeights, then draws all rows as one column or splits them into
 * height-balanced columns, each drawn by _DrawColumn. It then adds a heading row or a group box
 * border and keeps the overall box in oBB. The width getters go through _CalculateSizes, which
 * caches label and content widths per label column, and DrawerProperties supplies spacing, widths
 * and border settings to every step.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using RT = VulcanRTFuncs.Functions;
using Lib = Library.Functions;

public class DynamicGUIDrawer
{
	/// <summary>
	/// Rows of the layout, indexed from 1 by the runtime helpers; each entry is itself an array of
	/// GUIElement objects drawn left to right.
	/// </summary>
	protected __Array aGUIElements;
	/// <summary>
	/// Group element caches that AddGroupCacheOnlyData skipped because the field data manager held
	/// no data for them; it is rebuilt on every call to that method.
	/// </summary>
	protected __Array aNotAddedGEC;
	/// <summary>
	/// Height of each row, indexed like aGUIElements; Draw rebuilds it before drawing and
	/// _DrawColumn reads it, so _DrawColumn depends on Draw having run.
	/// </summary>
	protected __Array aRowHeights;
	/// <summary>
	/// Box of the last drawing, returned by Draw and read by Size; it stays null until Draw has
	/// run.
	/// </summary>
	protected BoundingBox oBB;
	protected GroupBox oGroupBorder;
	protected DrawerProperties oProperties;
	/// <summary>
	/// Widest label found in the label column by _CalculateSizes.
	/// </summary>
	private uint nMaxLabelWidth;
	/// <summary>
	/// Widest summed row content among rows that had no label in the label column.
	/// </summary>
	private uint nMaxElemsWidthNoLabel;
	/// <summary>
	/// Widest summed row content, excluding the label itself, among rows that had a label in the
	/// label column.
	/// </summary>
	private uint nMaxElemsWidthHasLabel;
	/// <summary>
	/// Label column the three width fields were computed for; it starts at 0, so the first request
	/// for any nonzero column always measures.
	/// </summary>
	private uint nPreviouslyCalculatedLabelColumn;

	[ClipperCallingConvention(new string[] { "oDrawerProperties" })]
	public DynamicGUIDrawer(params __Usual[] args)
	{
		// Arguments arrive as a runtime array in declared order; a missing or NIL argument is
		// replaced by a new DrawerProperties before the cast.
		__Usual oDrawerProperties = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oDrawerProperties = args[0];
		}
		RT.Default(ref oDrawerProperties, __Usual.op_Implicit(new DrawerProperties()));
		oProperties = (DrawerProperties)__Usual.ToObject(oDrawerProperties);
		// The drawer starts with no rows; aNotAddedGEC, aRowHeights and oBB stay unset until
		// AddGroupCacheOnlyData or Draw runs.
		aGUIElements = new __Array(new __Usual[0]);
	}

	/// <summary>
	/// Measures every row once for a given label column and stores the widest label and the widest
	/// row content. Content is split by whether the row had a label in that column, so the callers
	/// can combine the values into a total width.
	/// </summary>
	private void _CalculateSizes(Window oWin, uint nLabelColumn)
	{
		// The cached widths are reused as long as the requested label column is the same as last
		// time.
		if (nPreviouslyCalculatedLabelColumn == nLabelColumn)
		{
			// We have already calculated it
		}
		else
		{
			// A window without a font gets the control font of a throwaway FixedText, so the
			// elements have a font to measure text with.
			if (RT.Empty(oWin.Font))
			{
				oWin.Font = new FixedText(oWin, (__Usual)(-1), new Point(), new Dimension(), (__Usual)"").ControlFont;
			}
			nMaxLabelWidth = 0;
			nMaxElemsWidthNoLabel = 0;
			nMaxElemsWidthHasLabel = 0;
			uint nRows = RT.ALen(aGUIElements);
			for (uint i = 1; i <= nRows; i++)
			{
				// n sums widths of the row's non-label elements plus the spacing before each of
				// them.
				int n = 0;
				bool lHasLabel = false;
				uint nCols = RT.ALen((__Array)aGUIElements.__GetElement((int)i - 1));
				for (uint y = 1; y <= nCols; y++)
				{
					GUIElement oElement = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[] { (int)i - 1, (int)y - 1 }));
					if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTFIXEDTEXT"))
					{
						GUIElementFixedText oElemFixedText = (GUIElementFixedText)oElement;
						// Each measurable element type is sized first, so Size.Width below holds a
						// current value.
						oElemFixedText.CalculateSize(oWin, 0);
					}
					else if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTMULTILINE"))
					{
						GUIElementMultiLine oElemMultiLine = (GUIElementMultiLine)oElement;
						oElemMultiLine.CalculateSize(oWin, oProperties);
					}
					else if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTRADIO"))
					{
						GUIElementRadio oElemRadio = (GUIElementRadio)oElement;
						oElemRadio.CalculateSize(oWin);
					}
					int nCurWidth = oElement.Size.Width;
					// Example with label column 1, spacing 5 and a row of [label 80, text 100,
					// button 40]: the label lifts nMaxLabelWidth to at least 80, then the text
					// adds 5+100 and the button 5+40, giving n = 150.
					if (y == nLabelColumn && RT.IsInstanceOfUsual(__Usual.op_Implicit(oElement), "GUIELEMENTFIXEDTEXT"))
					{
						nMaxLabelWidth = (uint)RT.Max((__Usual)nMaxLabelWidth, (__Usual)nCurWidth);
						lHasLabel = true;
						continue;
					}
					// Spacing is skipped only for the element sitting in the label column, so an
					// unlabelled row adds no gap before its first element.
					if (y != nLabelColumn)
					{
						n = n + oProperties.HorizontalSpacingBetweenElements;
					}
					n = n + oElement.Size.Width;
				}
				// The row total goes to whichever maximum matches whether this row had a label.
				if (lHasLabel)
				{
					nMaxElemsWidthHasLabel = (uint)RT.Max((__Usual)nMaxElemsWidthHasLabel, (__Usual)n);
				}
				else
				{
					nMaxElemsWidthNoLabel = (uint)RT.Max((__Usual)nMaxElemsWidthNoLabel, (__Usual)n);
				}
			}
			nPreviouslyCalculatedLabelColumn = nLabelColumn;
		}
	}

	public virtual void AddGroupCacheOnlyData(GroupCache oGroupCache, FieldDataManager oFieldDataManager, IDynamicCacheFilter oFilter, Window oWindow)
	{
		// Cleared first, so NotAddedGroupElementCaches only reports elements from the latest call,
		// and is empty when the group cache or manager is missing.
		aNotAddedGEC = new __Array(new __Usual[0]);
		if (RT.Empty(oGroupCache))
		{
			Lib.DebugOutput((__Usual)"WARNING: Empty groupcache - correct cache?");
		}
		else if (RT.Empty(__Usual.op_Implicit(oFieldDataManager)))
		{
			Lib.DebugOutput((__Usual)"ERROR: FieldDataManager must be passed in order to include/exclude fields");
		}
		else
		{
			__Array aElements = oGroupCache.Elements;
			uint nGecs = RT.ALen(aElements);
			for (uint iGec = 1; iGec <= nGecs; iGec++)
			{
				GroupElementCache oGroupElementCache = (GroupElementCache)__Usual.ToObject(aElements.__GetElement((int)iGec - 1));
				if (oFilter != null && !oFilter.Include(oGroupElementCache))
				{
					continue; // iGec
				}

				// Try to add it (possibly requires the field to be included explicitely)
				if (oFieldDataManager.ContainsDataOfGroupElement(oGroupElementCache))
				{
					// Each accepted element becomes its own row through AddGroupElementCache,
					// without a leading checkbox.
					AddGroupElementCache(oGroupElementCache, oWindow);
				}
				else
				{
					// Add to list of not added, but needed elements
					RT.AAdd(aNotAddedGEC, oGroupElementCache);
				}
			}
			// Frame "F" turns border drawing on in the shared properties and uses the group's
			// label as caption; this affects every later Draw with these properties.
			if (RT.__StringEquals(oGroupCache.Frame, "F"))
			{
				oProperties.DrawBorder = true;
				oProperties.BorderLabel = ((WindowCacheObject)oGroupCache).Label;
			}
		}
	}

	[ClipperCallingConvention(new string[] { "aGUIElements", "nRowToInsertAfter" })]
	public virtual __Usual AddRows(params __Usual[] args)
	{
		__Usual aGUIElements = default(__Usual), nRowToInsertAfter = default(__Usual);
		if (args != null && args.Length > 0)
		{
			aGUIElements = args[0];
			if (args.Length > 1)
			{
				nRowToInsertAfter = args[1];
			}
		}
		// Decides the insert position: a missing, non-numeric or too large position appends, a
		// negative one inserts at the top, and anything else inserts after that row.
		uint nInsertMarker = 0;
		uint nCurRows = RT.ALen(this.aGUIElements);
		uint nNewRows = RT.ALen((__Array)aGUIElements);
		if (RT.Empty(nRowToInsertAfter) || !RT.IsNumeric(nRowToInsertAfter) || nRowToInsertAfter > (__Usual)nCurRows)
		{
			nInsertMarker = nCurRows;
		}
		else if (nRowToInsertAfter < (__Usual)0)
		{
			nInsertMarker = 0;
		}
		else
		{
			nInsertMarker = (uint)nRowToInsertAfter;
		}
		// The array is grown by the number of new rows first, because each AIns shifts elements
		// right and drops the last one; the growth makes that dropped slot an empty NIL.
		RT.ASize(this.aGUIElements, nCurRows + nNewRows);
		for (uint i = 1; i <= nNewRows; i++)
		{
			// Example: with 3 rows, 2 new rows and insertion after row 1, the size becomes 5, the
			// new rows land at positions 2 and 3, and the old rows 2 and 3 move to 4 and 5.
			RT.AIns(this.aGUIElements, nInsertMarker + i);
			this.aGUIElements.__SetElement(((__Array)aGUIElements).__GetElement((int)i - 1), (int)(nInsertMarker + i) - 1);
		}
		return __Usual._NIL;
	}

	public virtual Dimension Size
	{
		get
		{
			// Reads oBB, so it is valid only after Draw.
			return (Dimension)__Usual.ToObject(oBB.Size);
		}
	}

	/// <summary>
	/// Draws rows nElemStart to nElemEnd from oPoint and aligns the first nNoColsToAlign element
	/// columns vertically. Any elements beyond that column in a row flow right after the last
	/// aligned one. Rows step downward by subtracting heights from y, so the returned box has its
	/// origin at the bottom-left.
	/// </summary>
	public virtual BoundingBox _DrawColumn(Window oWin, Point oPoint, uint nNoColsToAlign, uint nElemStart, uint nElemEnd, bool lDebug, __Array aDebug)
	{
		int x = oPoint.X, y = oPoint.Y;
		int nRightEdgeX = 0;
		int nBottomYForCurrentRow = 0;
		int nColumnX;
		uint nNoColumnWidths = 0;
		// ColumnWidth entries fix the advance of the first columns; columns beyond its length
		// advance by their widest contributing element.
		if (!RT.Empty((__Usual)oProperties.ColumnWidth))
		{
			nNoColumnWidths = RT.ALen(oProperties.ColumnWidth);
		}
		nColumnX = x;
		// Columns form the outer loop, so every row's element in one column is drawn before
		// nColumnX moves on to the next column.
		for (uint iColumn = 1; iColumn <= nNoColsToAlign; iColumn++)
		{
			int nMaxRowWidthElem = 0;
			// Each column restarts at the top y.
			nBottomYForCurrentRow = y;
			for (uint iRowElem = nElemStart; iRowElem <= nElemEnd; iRowElem++)
			{
				int nCurRowHeight = (int)aRowHeights.__GetElement((int)iRowElem - 1);
				// Some rows may not contain any cols
				uint nNoColElemsInCurRow = RT.ALen((__Array)aGUIElements.__GetElement((int)iRowElem - 1));
				// Check if the current row has this column (the current row may not have this element)
				if (nNoColElemsInCurRow >= iColumn)
				{
					GUIElement oCurElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[] { (int)iRowElem - 1, (int)iColumn - 1 }));
					// Initial owner alignment given to all elements (but may be changed)
					if (RT.Empty(oCurElem.OwnerAlignment) && !RT.Empty(oProperties.DefaultOwnerAlignment))
					{
						oCurElem.OwnerAlignment = oProperties.DefaultOwnerAlignment;
					}
					// The last element of a row is stretched so its right side reaches GroupWidth
					// measured from x. Example: GroupWidth 300, x 10 and nColumnX 130 give a width
					// of 180; a start already past that width gives 3.
					if (iColumn == nNoColElemsInCurRow && !RT.Empty((__Usual)oProperties.GroupWidth) && oCurElem.CanAssignWidth)
					{
						// Last element in this row - resize to reach wanted width
						int nElemWidth = oProperties.GroupWidth - (nColumnX - x);
						if (nElemWidth <= 0)
						{
							nElemWidth = 3;
						}
						oCurElem.Width = nElemWidth;
						if (!RT.Empty(oProperties.GroupWidthLastControlOwnerAlignment))
						{
							oCurElem.OwnerAlignment = oProperties.GroupWidthLastControlOwnerAlignment;
						}
					}
					// Align on y-axis - determine the current element height - some elements will not get a size (and not fill out the row)
					// Hardcode element height to 20 as supposed minumum element height
					int nCurElemHeight = 20;
					if (!RT.Empty(oCurElem.Size) && !RT.Empty((__Usual)oCurElem.Size.Height))
					{
						nCurElemHeight = oCurElem.Size.Height;
					}
					// Example: with a row height of 30 and an element height of 20 in column 2 or
					// later, the element is drawn 5 lower.
					int nExtraY = nBottomYForCurrentRow;
					if (nCurElemHeight < nCurRowHeight && iColumn > 1)
					{
						// The current element is smaller that this element type, then align with previous align-elements
						nExtraY = nExtraY - (nCurRowHeight - nCurElemHeight) / 2;
					}
					oCurElem.DrawerProperties = oProperties;
					oCurElem.Draw(oWin, new Point((__Usual)nColumnX, (__Usual)nExtraY));
					if (lDebug)
					{
						// Debug entries are triples of element, box and colour; the box origin is
						// set below the draw point by the element height.
						RT.AAdd(aDebug, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit(oCurElem), new BoundingBox(new Point((__Usual)nColumnX, (__Usual)(nExtraY - oCurElem.Size.Height)), oCurElem.Size), new Color((__Usual)2) }));
					}

					// Multiline elements, type 1 radios and headers do not widen the column, so
					// they do not push the next column right; they still count toward nRightEdgeX.
					bool lAddToRightEdge = true;
					if (RT.IsInstanceOf(oCurElem, "GUIELEMENTMULTILINE"))
					{
						lAddToRightEdge = false;
					}
					else if (RT.IsInstanceOf(oCurElem, "GUIELEMENTRADIO"))
					{
						GUIElementRadio oElemRadio = (GUIElementRadio)oCurElem;
						if (oElemRadio.Type == 1)
						{
							lAddToRightEdge = false;
						}
					}
					else if (RT.IsInstanceOf(oCurElem, "GUIELEMENTHEADER"))
					{
						lAddToRightEdge = false;
					}
					if (lAddToRightEdge)
					{
						// We have no width if the "row" doesn't have any element in the current group
						nMaxRowWidthElem = (int)RT.Max((__Usual)nMaxRowWidthElem, (__Usual)oCurElem.Size.Width);
					}
					nRightEdgeX = (int)RT.Max((__Usual)nRightEdgeX, (__Usual)(oCurElem.Size.Width + nColumnX));
					// When the row has more elements than aligned columns, the remaining ones are
					// drawn one after another from the last aligned element, separated by
					// horizontal spacing and not snapped to columns.
					if (iColumn == nNoColsToAlign && nNoColElemsInCurRow > iColumn)
					{
						int nRowX = nColumnX + oCurElem.Size.Width + oProperties.HorizontalSpacingBetweenElements;
						for (uint iAlignRowElemIndex = iColumn + 1; iAlignRowElemIndex <= nNoColElemsInCurRow; iAlignRowElemIndex++)
						{
							oCurElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[] { (int)iRowElem - 1, (int)iAlignRowElemIndex - 1 }));
							if (RT.Empty(oCurElem.OwnerAlignment) && !RT.Empty(oProperties.DefaultOwnerAlignment))
							{
								oCurElem.OwnerAlignment = oProperties.DefaultOwnerAlignment;
							}
							// Last element in row resize to reach wanted width
							if (iAlignRowElemIndex == nNoColElemsInCurRow)
							{
								if (!RT.Empty((__Usual)oProperties.GroupWidth) && oCurElem.CanAssignWidth)
								{
									// Same stretching as for aligned last elements, but measured
									// from the running nRowX.
									int nElemWidth = oProperties.GroupWidth - (nRowX - x);
									if (nElemWidth <= 0)
									{
										nElemWidth = 3;
									}
									oCurElem.Width = nElemWidth;
									if (!RT.Empty(oProperties.GroupWidthLastControlOwnerAlignment))
									{
										oCurElem.OwnerAlignment = oProperties.GroupWidthLastControlOwnerAlignment;
									}
								}
							}

							nCurElemHeight = 20;
							if (!RT.Empty(oCurElem.Size) && !RT.Empty((__Usual)oCurElem.Size.Height))
							{
								nCurElemHeight = oCurElem.Size.Height;
							}
							nExtraY = nBottomYForCurrentRow;
							if (nCurElemHeight < nCurRowHeight && iAlignRowElemIndex > 1)
							{
								// The current element is smaller that this element type, then align with previous align-elements
								nExtraY = nExtraY - (nCurRowHeight - nCurElemHeight) / 2;
							}
							oCurElem.DrawerProperties = oProperties;
							oCurElem.Draw(oWin, new Point((__Usual)nRowX, (__Usual)nExtraY));
							if (lDebug)
							{
								RT.AAdd(aDebug, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit(oCurElem), new BoundingBox(new Point((__Usual)nRowX, (__Usual)(nExtraY - oCurElem.Size.Height)), oCurElem.Size), new Color((__Usual)2) }));
							}

							nRowX = nRowX + (oCurElem.Size.Width + oProperties.HorizontalSpacingBetweenElements);
						}
						// Removes the spacing added after the final flowed element, so nRowX is
						// that element's right side.
						nRowX = nRowX - oProperties.HorizontalSpacingBetweenElements;
						nRightEdgeX = (int)RT.Max((__Usual)nRightEdgeX, (__Usual)nRowX);
					}
				}
				// Add the space between rows here - so that it isn't added after the last row
				nBottomYForCurrentRow = nBottomYForCurrentRow - (nCurRowHeight + oProperties.VerticalSpacingBetweenRows);
			}
			// Advance to the next column by its fixed width or by the widest contributing element,
			// each plus spacing; a column where nothing contributed width does not advance.
			if (nNoColumnWidths >= iColumn)
			{
				nColumnX = (int)((__Usual)nColumnX + (oProperties.ColumnWidth.__GetElement((int)iColumn - 1) + (__Usual)oProperties.HorizontalSpacingBetweenElements));
			}
			else if (nMaxRowWidthElem > 0)
			{
				nColumnX = nColumnX + (nMaxRowWidthElem + oProperties.HorizontalSpacingBetweenElements);
			}
		}
		// Undoes the spacing added after the last column and after the last row.
		nColumnX = nColumnX - oProperties.HorizontalSpacingBetweenElements;
		nBottomYForCurrentRow = nBottomYForCurrentRow + oProperties.VerticalSpacingBetweenRows;
		// change the rightmost final x
		nRightEdgeX = (int)RT.Max((__Usual)nRightEdgeX, (__Usual)nColumnX);

		// Origin is the leftmost x at the lowest y reached, and the height runs from the starting
		// y down to there.
		return new BoundingBox(new Point((__Usual)x, (__Usual)nBottomYForCurrentRow), new Dimension((__Usual)(nRightEdgeX - x), (__Usual)(y - nBottomYForCurrentRow)));
	}

	// HERE WE ADD FIELDS BASED ON THE GROUPCACHE
	public virtual void AddFlagCache(FlagCache oFlagCache, IDynamicCacheFilter oFilter, Window oWindow, bool lAddCheckBoxBeforeLabel)
	{
		// A Header1 row carrying the flag's label comes first if the filter allows it. Every group
		// in every flag column is then added through AddGroupCache with group headers as rows, so
		// the flag's columns become consecutive rows here.
		if (oFilter == null || oFilter.Include(oFlagCache))
		{
			this.Add(new GUIElementHeader(((WindowCacheObject)oFlagCache).Label, GUIElementHeaderStyle.Header1));
		}
		int i, c;
		c = (int)RT.ALen(oFlagCache.aColumns);
		for (i = 1; i <= c; i++)
		{
			__Array aColumn;
			int g, n;
			aColumn = (__Array)oFlagCache.aColumns.__GetElement(i - 1);
			n = (int)RT.ALen(aColumn);
			for (g = 1; g <= n; g++)
			{
				this.AddGroupCache((GroupCache)__Usual.ToObject(aColumn.__GetElement(g - 1)), oFilter, oWindow, true, lAddCheckBoxBeforeLabel);
			}
		}
	}

	[ClipperCallingConvention(new string[] { "uIn1", "uIn2" })]
	public virtual __Usual Add(params __Usual[] args)
	{
		__Usual uIn1 = default(__Usual), uIn2 = default(__Usual);
		if (args != null && args.Length > 0)
		{
			uIn1 = args[0];
			if (args.Length > 1)
			{
				uIn2 = args[1];
			}
		}
		__Array aRow;
		// Accepted forms are a label string with an optional element or element array, a single
		// element, or a ready array. Each call appends exactly one row, and unrecognised input
		// only logs and adds nothing.
		if (RT.IsString(uIn1))
		{
			string sLabel = (string)uIn1;
			GUIElement oLabel = new GUIElementFixedText((__Usual)sLabel);
			if (RT.Empty(uIn2))
			{
				aRow = new __Array(new __Usual[] { __Usual.op_Implicit(oLabel) });
			}
			else if (RT.IsObject(uIn2) && RT.IsInstanceOf(__Usual.ToObject(uIn2), "GUIELEMENT"))
			{
				aRow = new __Array(new __Usual[] { __Usual.op_Implicit(oLabel), uIn2 });
			}
			else if (RT.IsArray(uIn2))
			{
				// The caller's array is changed in place: it grows by one and the label is
				// inserted at the front, so [a, b] becomes [label, a, b].
				aRow = (__Array)uIn2;
				RT.AAdd(aRow, __Usual._NIL);
				RT.AIns(aRow, 1u);
				aRow.__SetElement(__Usual.op_Implicit(oLabel), 0);
			}
			else
			{
				Lib.DebugOutput((__Usual)"DynamicGUIDrawer:Add() unable to add. Param 2 unknown");
				return __Usual._NIL;
			}
		}
		else if (RT.IsObject(uIn1) && RT.IsInstanceOf(__Usual.ToObject(uIn1), "GUIELEMENT"))
		{
			aRow = new __Array(new __Usual[] { uIn1 });
		}
		else if (RT.IsArray(uIn1))
		{
			// The array itself is stored as the row, so later changes by the caller show up in the
			// layout.
			aRow = (__Array)uIn1;
		}
		else
		{
			Lib.DebugOutput((__Usual)"DynamicGUIDrawer:Add() unable to add. Param 1 unknown");
			return __Usual._NIL;
		}
		RT.AAdd(aGUIElements, (__Usual)aRow);
		return __Usual._NIL;
	}

	public virtual __Array DataGUIElements
	{
		get
		{
			// Flattens all rows into one list and drops FixedText instances, which include
			// headers, leaving the data entry elements.
			__Array aRes = new __Array(new __Usual[0]);
			uint iCol, iRow, iNoCols;
			iNoCols = RT.ALen(aGUIElements);
			for (iRow = 1; iRow <= iNoCols; iRow++)
			{
				uint iElem;
				iElem = RT.ALen((__Array)aGUIElements.__GetElement((int)iRow - 1));
				for (iCol = 1; iCol <= iElem; iCol++)
				{
					if (!RT.IsInstanceOf(__Usual.ToObject(aGUIElements.__GetElement(new int[] { (int)iRow - 1, (int)iCol - 1 })), "GUIELEMENTFIXEDTEXT"))
					{
						RT.AAdd(aRes, aGUIElements.__GetElement(new int[] { (int)iRow - 1, (int)iCol - 1 }));
					}
				}
			}

			return aRes;
		}
	}

	[ClipperCallingConvention(new string[] { "oWin", "oPoint", "nNoCols", "aElementAlignment", "aBB" })]
	public virtual BoundingBox Draw(params __Usual[] args)
	{
		// Arguments are window, start point, number of drawing columns, per-column alignment
		// counts and an optional debug array, in that order.
		__Usual oWin = default(__Usual), oPoint = default(__Usual), nNoCols = default(__Usual), aElementAlignment = default(__Usual), aBB = default(__Usual);
		if (args != null && args.Length > 0)
		{
			oWin = args[0];
			if (args.Length > 1)
			{
				oPoint = args[1];
				if (args.Length > 2)
				{
					nNoCols = args[2];
					if (args.Length > 3)
					{
						aElementAlignment = args[3];
						if (args.Length > 4)
						{
							aBB = args[4];
						}
					}
				}
			}
		}
		// Without a valid window an error box is shown and an empty box is returned, so nothing is
		// drawn or stored.
		if (RT.Empty(oWin) || !RT.IsObject(oWin) || !RT.IsInstanceOf(__Usual.ToObject(oWin), "WINDOW"))
		{
			new ErrorBox(__Usual._NIL, (__Usual)("DynamicGUIDrawer:Draw() Unable to draw at window owin: " + RT.AsString(oWin))).Show();
			return new BoundingBox(new Point(), new Dimension());
		}
		Window oWindow = (Window)__Usual.ToObject(oWin);
		// Fewer than one drawing column is treated as one.
		if (RT.Empty(nNoCols) || nNoCols < (__Usual)1)
		{
			nNoCols = (__Usual)1;
		}
		int nColumns = (int)nNoCols;
		RT.Default(ref oPoint, new Point((__Usual)0, (__Usual)100));
		// Each alignment entry is the number of element columns to align in that drawing column. A
		// missing array, or any missing, non-numeric or negative entry, defaults to 2, and a short
		// array is padded to nColumns.
		if (RT.Empty(aElementAlignment))
		{
			aElementAlignment = (__Usual)RT.ArrayCreate((uint)nColumns);
			RT.AFill(aElementAlignment, (__Usual)2);
		}
		else
		{
			// IF THE ARRAY IS TOO SHORT - FIX THAT
			if (RT.ALen((__Array)aElementAlignment) < (uint)nColumns)
			{
				RT.ASize((__Array)aElementAlignment, (uint)nColumns);
			}
			for (int i = 1; i <= nColumns; i++)
			{
				__Usual uAlignment = ((__Array)aElementAlignment).__GetElement(i - 1);
				if (RT.Empty(uAlignment) || !RT.IsNumeric(uAlignment) || uAlignment < (__Usual)0)
				{
					((__Array)aElementAlignment).__SetElement((__Usual)2, i - 1);
				}
			}
		}
		// Passing any array as aBB turns on debug collection, and boxes are appended to that same
		// array.
		bool lDebug = false;
		if (RT.IsArray(aBB))
		{
			lDebug = true;
		}
		if (RT.Empty(oWindow.Font))
		{
			oWindow.Font = new FixedText(oWin, (__Usual)(-1), new Point(), new Dimension(), (__Usual)"").ControlFont;
		}
		Point oStartPoint = (Point)__Usual.ToObject(oPoint);

		int nHeight = 0;
		int nGroupHeight = 0;
		int nNoColumnWidths = 0;
		if (!RT.Empty((__Usual)oProperties.ColumnWidth))
		{
			nNoColumnWidths = (int)RT.ALen(oProperties.ColumnWidth);
		}
		// First step down, so we may align to the labels below (and not the top)
		int iElem = (int)RT.ALen(aGUIElements);
		// Row heights are recomputed on every Draw, because sizes can change with the window font
		// and properties.
		aRowHeights = RT.ArrayCreate((uint)iElem);

		for (int iCurRow = 1; iCurRow <= iElem; iCurRow++)
		{
			nGroupHeight = 0;
			int iElem2 = (int)RT.ALen((__Array)aGUIElements.__GetElement(iCurRow - 1));
			for (int iCurCol = 1; iCurCol <= iElem2; iCurCol++)
			{
				GUIElement oElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[] { iCurRow - 1, iCurCol - 1 }));
				// A logical element directly after a fixed text, and without its own label, takes
				// that text as its FixedText.
				if (RT.IsInstanceOf(oElem, "GUIELEMENTLOGICAL") && iCurCol > 1 && RT.IsInstanceOf(__Usual.ToObject(aGUIElements.__GetElement(new int[] { iCurRow - 1, iCurCol - 2 })), "GUIELEMENTFIXEDTEXT"))
				{
					GUIElementLogical oElemLogical = (GUIElementLogical)oElem;
					if (RT.Empty(oElemLogical.Label))
					{
						oElemLogical.FixedText = (GUIElementFixedText)__Usual.ToObject(aGUIElements.__GetElement(new int[] { iCurRow - 1, iCurCol - 2 }));
					}
				}

				if (RT.IsInstanceOf(oElem, "GUIELEMENTMULTILINE"))
				{
					GUIElementMultiLine oElemML = (GUIElementMultiLine)oElem;
					oElemML.CalculateSize(oWindow, oProperties);
				}
				// Perform calculations for element size here - i.e. value elements that has alignment along the border
				if (nNoColumnWidths >= iCurCol && RT.IsInstanceOfUsual(__Usual.op_Implicit(oElem), "GUIELEMENTFIXEDTEXT") && !RT.IsInstanceOfUsual(__Usual.op_Implicit(oElem), "GUIELEMENTHEADER"))
				{
					GUIElementFixedText oElemFixedText = (GUIElementFixedText)oElem;
					oElemFixedText.CropToFixedWidth = oProperties.CropToColumnWidth;
					oElemFixedText.CalculateSize(oWindow, (int)oProperties.ColumnWidth.__GetElement(iCurCol - 1));
				}
				if (RT.IsInstanceOf(oElem, "GUIELEMENTHEADER"))
				{
					GUIElementFixedText oElemHeader = (GUIElementHeader)oElem;
					oElemHeader.CalculateSize(oWindow, 0);
				}
				// End perform calculations for element size here

				nGroupHeight = (int)RT.Max((__Usual)nGroupHeight, (__Usual)oElem.Height);
			}

			aRowHeights.__SetElement((__Usual)nGroupHeight, iCurRow - 1);
			nHeight += nGroupHeight;
		}

		Point oPointToDrawFrom;
		Font oFont = null;
		Dimension oDim = null;
		// The start point depends on the mode. A heading moves down by the caption height in a
		// size 10 font. A border moves right by the padding and down by 7 plus the larger of
		// padding and caption height. Otherwise the start point is used as is.
		if (oProperties.DrawGroupLabelAsHeading && !RT.Empty((__Usual)oProperties.BorderLabel))
		{
			// Make space for the label above
			oFont = new Font((__Usual)10);
			oDim = global::ProjectLibrary.Functions.GetDisplayTextSize(oProperties.BorderLabel, oFont);
			oPointToDrawFrom = new Point((__Usual)oStartPoint.X, (__Usual)(oStartPoint.Y - oDim.Height));
		}
		else if (oProperties.DrawBorder)
		{
			// Calculation of size is made after - because we need to know the size of all the elements later (i.e. the length of the longest row)
			// Just reserve the position for the border here
			oPointToDrawFrom = new Point((__Usual)(oStartPoint.X + oProperties.BorderPadding), (__Usual)oStartPoint.Y - ((__Usual)7 + RT.Max((__Usual)oProperties.BorderPadding, (__Usual)oProperties.CaptionHeightBelowBorder)));
		}
		else
		{
			oPointToDrawFrom = new Point((__Usual)oStartPoint.X, (__Usual)oStartPoint.Y);
		}

		// With one drawing column all rows are drawn in one pass using the first alignment count.
		if (nColumns == 1)
		{
			// "cheat" mode
			this.oBB = this._DrawColumn(oWindow, oPointToDrawFrom, (uint)((__Array)aElementAlignment).__GetElement(0), 1, RT.ALen(aGUIElements), lDebug, (__Array)aBB);
		}
		else
		{
			// Draw into seperated columns
			// Calculate the split for rows
			__Array aCalculatedBB = new __Array(new __Usual[0]);
			// Rows are split at a target height of total height divided by columns. A row that
			// crosses the target stays in the current column when its midpoint fits. Example:
			// heights 20,20,20,20 in 2 columns give a target of 40; row 3 reaches 60, and 50 is
			// over 40, so the ranges are rows 1-2 and 3-4.
			double nContentHeight = (double)nHeight / nColumns;
			double nCurColSize = 0;
			int nCurColStart = 1;
			for (int i = 1; i <= iElem; i++)
			{
				int nRowHeight = (int)aRowHeights.__GetElement(i - 1);
				nCurColSize += nRowHeight;
				if (nCurColSize > nContentHeight)
				{
					if (nCurColSize - nRowHeight / 2.0 <= nContentHeight)
					{
						RT.AAdd(aCalculatedBB, (__Usual)new __Array(new __Usual[] { (__Usual)nCurColStart, (__Usual)i }));
						nCurColStart = i + 1;
					}
					else
					{
						RT.AAdd(aCalculatedBB, (__Usual)new __Array(new __Usual[] { (__Usual)nCurColStart, (__Usual)(i - 1) }));
						nCurColStart = i;
					}
					nCurColSize = 0;
				}
			}
			// The rows after the last split always form the final range.
			RT.AAdd(aCalculatedBB, (__Usual)new __Array(new __Usual[] { (__Usual)nCurColStart, (__Usual)iElem }));

			int nColsWidth = 0;
			int nMaxColHeight = 0;
			int nStartX = oPointToDrawFrom.X;
			int nMinBottom = 999999;
			Point oColPoint = new Point((__Usual)nStartX, (__Usual)oPointToDrawFrom.Y);
			// At most nColumns ranges are drawn, each starting at the previous column's right side
			// plus column spacing, level with its top.
			for (int iCurCol = 1; iCurCol <= Math.Min(nColumns, (int)RT.ALen(aCalculatedBB)); iCurCol++)
			{
				this.oBB = this._DrawColumn(oWindow, oColPoint, (uint)((__Array)aElementAlignment).__GetElement(iCurCol - 1), (uint)aCalculatedBB.__GetElement(new int[] { iCurCol - 1, 0 }), (uint)aCalculatedBB.__GetElement(new int[] { iCurCol - 1, 1 }), lDebug, (__Array)aBB);
				// The combined box spans from the start x and the lowest bottom, with summed
				// widths and the tallest column height.
				nMinBottom = (int)RT.Min(oBB.Bottom, (__Usual)nMinBottom);
				nColsWidth = (int)((__Usual)nColsWidth + (oBB.Width + (__Usual)oProperties.HorizontalSpacingBetweenColumns));
				nMaxColHeight = (int)RT.Max(oBB.Height, (__Usual)nMaxColHeight);
				if (lDebug)
				{
					RT.AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit((GUIElement)null), oBB, new Color((__Usual)4) }));
				}
				oColPoint = new Point(oBB.Right + (__Usual)oProperties.HorizontalSpacingBetweenColumns, oBB.Top);
			}
			// Removes the column spacing counted after the last column.
			nColsWidth = nColsWidth - oProperties.HorizontalSpacingBetweenColumns;

			this.oBB = new BoundingBox(new Point((__Usual)nStartX, (__Usual)nMinBottom), new Dimension((__Usual)nColsWidth, (__Usual)nMaxColHeight));
		}

		// ADD BORDER TO SHOW THIS IS A SEPERATE GROUP
		if (oProperties.DrawGroupLabelAsHeading)
		{
			// The heading is drawn only when there is a label and at least one row.
			if (!RT.Empty((__Usual)oProperties.BorderLabel))
			{
				// First check if we have elements
				if (RT.ALen(aGUIElements) != 0)
				{
					// The group-label may be a default group-label (not coming from dynamicgroupcaches)
					GUIElementHeader oHeader = new GUIElementHeader(oProperties.BorderLabel, oDim, oFont);
					((GUIElementFixedText)oHeader).Draw(oWindow, new Point((__Usual)oStartPoint.X, (__Usual)oStartPoint.Y));
					// The heading gets a GroupElementCache built from the Group of the first
					// element's cache, read by name; without one it only logs a warning.
					if (RT.ALen((__Array)aGUIElements.__GetElement(0)) != 0 && !RT.Empty(RT.IVarGet(__Usual.ToObject(aGUIElements.__GetElement(new int[] { 0, 0 })), "GroupElementCache")))
					{
						oHeader.GroupElementCache = new GroupElementCache(RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(aGUIElements.__GetElement(new int[] { 0, 0 })), "GroupElementCache")), "Group"), (__Usual)"", (__Usual)oProperties.BorderLabel, (__Usual)"", (__Usual)(-1), (__Usual)"");
					}
					else
					{
						Lib.DebugOutput((__Usual)("WARNING: Unable to assign GroupElementCache to heading: '" + oProperties.BorderLabel + "'"));
					}
					// Inserts the heading as a new first row with the same grow-then-insert step
					// as AddRows, and then grows oBB by the heading height.
					RT.ASize(aGUIElements, RT.ALen(aGUIElements) + 1);
					RT.AIns(aGUIElements, 1u);
					aGUIElements.__SetElement((__Usual)new __Array(new __Usual[] { oHeader }), 0);
					// Add the groups label as a label to the dynamic gui structure - just so we know where it is (for later repositioning by positioner)
					this.oBB = new BoundingBox(oBB.Origin, new Dimension(oBB.Width, oBB.Height + (__Usual)oDim.Height));
				}
			}
		}
		else if (oProperties.DrawBorder)
		{
			if (lDebug)
			{
				RT.AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit((GUIElement)null), new BoundingBox(new Point(oBB.Left, oBB.Bottom), new Dimension(oBB.Width, oBB.Height)), new Color((__Usual)0) }));
			}
			// Wraps the content in the border. Example: padding 5, caption height 10, start y 500
			// and a content box with bottom 300 and height 183 give a border with bottom 295 and
			// height 183+5+17 = 205, so its top lands at 500.
			this.oBB = new BoundingBox(new Point((__Usual)oStartPoint.X, oBB.Bottom - (__Usual)oProperties.BorderPadding), new Dimension(oBB.Width + (__Usual)(2 * oProperties.BorderPadding), oBB.Height + (__Usual)oProperties.BorderPadding + (__Usual)(oStartPoint.Y - oPointToDrawFrom.Y)));
			GroupBox oBorder = new GroupBox(oWin, (__Usual)(-1), oBB.Origin, oBB.Size, (__Usual)oProperties.BorderLabel);
			oBorder.OwnerAlignment = oProperties.GroupOwnerAlignment;
			oBorder.Background = oWindow.Background;
			oBorder.SetExStyle((__Usual)0x00000020u); // WS_EX_TRANSPARENT
			oBorder.SetStyle((__Usual)0x04000000u); // WS_CLIPSIBLINGS
			oBorder.SetStyle((__Usual)0x00010000u, (__Usual)false); // WS_TABSTOP
			oBorder.Show();
			// Kept so GroupBorder can hand it to callers.
			oGroupBorder = oBorder;
		}
		if (lDebug)
		{
			// The final box is always added last in debug mode.
			RT.AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[] { __Usual.op_Implicit((GUIElement)null), oBB, new Color((__Usual)0) }));
		}
		return oBB;
	}

	public virtual DrawerProperties DrawerProperties
	{
		get
		{
			return oProperties;
		}
		set
		{
			// Replaces the shared properties; elements receive them only when they are drawn, so a
			// change affects the next Draw.
			oProperties = value;
		}
	}

	public virtual uint GetCalculatedWidth(Window oWin, uint nLabelColumn)
	{
		this._CalculateSizes(oWin, nLabelColumn);
		// Example: a label of 80, labelled content of 150 and unlabelled content of 200 give
		// max(230, 200) = 230.
		return (uint)RT.Max((__Usual)(nMaxLabelWidth + nMaxElemsWidthHasLabel), (__Usual)nMaxElemsWidthNoLabel);
	}

	public virtual uint GetCalculatedWidth(Window oWin)
	{
		// Label column 1 is the default for all width getters.
		return GetCalculatedWidth(oWin, 1u);
	}

	public virtual __Array NotAddedGroupElementCaches
	{
		get
		{
			// Null until AddGroupCacheOnlyData has run.
			return this.aNotAddedGEC;
		}
	}

	public virtual void AddGroupCache(GroupCache oGroupCache, IDynamicCacheFilter oFilter, Window oWindow, bool lAddGroupHeaderAsGuiElement, bool lAddCheckBoxBeforeLabel)
	{
		uint nElements;
		if (!RT.Empty(oGroupCache))
		{
			// A framed group either adds a Header2 row when lAddGroupHeaderAsGuiElement is set, or
			// switches border drawing on with the group label.
			if (RT.__StringEquals(oGroupCache.Frame, "F"))
			{
				if (lAddGroupHeaderAsGuiElement)
				{
					if (!RT.Empty((__Usual)((WindowCacheObject)oGroupCache).Label) && (oFilter == null || oFilter.Include(oGroupCache)))
					{
						// Header shouldn't be added if the filter tell us not to include it this time
						this.Add(new GUIElementHeader(((WindowCacheObject)oGroupCache).Label, GUIElementHeaderStyle.Header2));
					}
				}
				else
				{
					this.oProperties.DrawBorder = true;
					this.oProperties.BorderLabel = ((WindowCacheObject)oGroupCache).Label;
				}
			}
			// Each element cache that passes the filter becomes one row through
			// AddGroupElementCache.
			__Array aElements = oGroupCache.Elements;
			nElements = RT.ALen(aElements);
			for (uint i = 1; i <= nElements; i++)
			{
				GroupElementCache oGroupElementCache = (GroupElementCache)__Usual.ToObject(aElements.__GetElement((int)i - 1));
				if (oFilter != null && !oFilter.Include(oGroupElementCache))
				{
					continue; // i
				}
				this.AddGroupElementCache(oGroupElementCache, oWindow, lAddCheckBoxBeforeLabel);
			}
		}
	}

	public virtual __Array AddGroupElementCache(GroupElementCache oGEC, Window oWindow)
	{
		// Rows added this way get no leading checkbox or spacer.
		__Array aRes = this.AddGroupElementCache(oGEC, oWindow, false);
		return aRes;
	}

	/// <summary>
	/// Builds and appends one row for a group element cache. The row holds an optional group label,
	/// then for each field an optional label before, the control and an optional label after. An
	/// optional remove button and an optional leading checkbox or spacer complete it.
	/// </summary>
	public virtual __Array AddGroupElementCache(GroupElementCache oGEC, Window oWindow, bool lAddCheckBoxBeforeLabel)
	{
		uint nFields;
		__Array aFields;
		uint i;

		FieldCache oFieldCache;
		string sType, sDesc;

		if (RT.Empty(oGEC))
		{
			// An empty cache adds nothing and returns an empty array.
			return new __Array(new __Usual[0]);
		}
		else
		{
			GUIElementFixedText oGuiElemGroupHeader;
			oGuiElemGroupHeader = new GUIElementFixedText((__Usual)((WindowCacheObject)oGEC).Label);
			oGuiElemGroupHeader.GroupElementCache = oGEC;
			oGuiElemGroupHeader.OwnerAlignment = (__Usual)oGEC.OwnerAlignment;

			// Decides whether the group label leads the row. A fallback radio, a D or X field with
			// GuiLogic set, or an empty group label clears it.
			bool lAddAndSkipSpecial;
			lAddAndSkipSpecial = true;
			bool lHasEnablingField = false;

			__Array aCtl;
			aCtl = new __Array(new __Usual[0]);
			GUIElement oCurElem;
			aFields = oGEC.Fields;
			nFields = RT.ALen(aFields);
			for (i = 1; i <= nFields; i++)
			{
				oFieldCache = (FieldCache)__Usual.ToObject(aFields.__GetElement((int)i - 1));
				sType = oFieldCache.Type;
				sDesc = oFieldCache.Description;
				GUIElementFixedText oLabel;
				GUIElementFixedText oLabel2;
				oLabel = null;
				oLabel2 = null;
				oCurElem = null;
				// LabelShow 1 puts the field label before the control; LabelShow 2 puts it after,
				// further down.
				if (oFieldCache.LabelShow == 1)
				{
					oLabel = new GUIElementFixedText((__Usual)((WindowCacheObject)oFieldCache).Label);
					oLabel.OwnerAlignment = (__Usual)oFieldCache.OwnerAlignment;
				}
				Dimension oSize;
				// Width and height both positive give that size, a width alone gets height 20, and
				// otherwise null leaves sizing to the element.
				if (oFieldCache.Width > 0 && oFieldCache.Height > 0)
				{
					oSize = new Dimension((__Usual)oFieldCache.Width, (__Usual)oFieldCache.Height);
				}
				else if (oFieldCache.Width > 0)
				{
					oSize = new Dimension((__Usual)oFieldCache.Width, (__Usual)20);
				}
				else
				{
					oSize = null;
				}

				// Each type code builds one control; an unknown code logs the field's identity and
				// skips the field, adding nothing to the row.
				if (RT.__StringEquals(sType, "B"))
				{
					oCurElem = new GUIElementButton((__Usual)oFieldCache.GuiChar, (__Usual)oFieldCache.GuiNum, (__Usual)oFieldCache.DefaultChar, (__Usual)sDesc, oSize);
				}
				else if (RT.__StringEquals(sType, "C"))
				{
					oCurElem = new GUIElementText(oSize, (__Usual)sDesc);
				}
				else if (RT.__StringEquals(sType, "l"))
				{
					oCurElem = new GUIElementLogical((__Usual)oFieldCache.GuiLogic, (__Usual)sDesc);
				}
				else if (RT.__StringEquals(sType, "P"))
				{
					oCurElem = new GUIElementDateTimePicker((__Usual)sDesc, (__Usual)oFieldCache.GuiNum, __Usual._NIL, oSize);
				}
				else if (RT.__StringEquals(sType, "d"))
				{
					string sLabelText;
					sLabelText = oFieldCache.GuiChar;
					oCurElem = new GUIElementFixedText((__Usual)sLabelText, oSize, (__Usual)sDesc, (__Usual)oFieldCache.GuiLogic);
				}
				else if (RT.__StringEquals(sType, "N"))
				{
					int nLength, nPrecision;
					if (!RT.Empty((__Usual)oFieldCache.GuiChar))
					{
						string sLengthPrecision;
						int nPos;
						// GuiChar holds length and precision in braces. "{10,3}" gives 10 and 3,
						// "{8}" gives 8 with precision 2, and an empty value gives 7 and 2.
						// Non-numeric text makes Convert.ToInt32 throw a FormatException.
						sLengthPrecision = oFieldCache.GuiChar.Trim("{}".ToCharArray());
						nPos = sLengthPrecision.IndexOf(",");
						if (nPos > 0)
						{
							nLength = Convert.ToInt32(sLengthPrecision.Substring(0, nPos));
							nPrecision = Convert.ToInt32(sLengthPrecision.Substring(nPos + 1));
						}
						else
						{
							nLength = Convert.ToInt32(sLengthPrecision);
							nPrecision = 2;
						}
					}
					else
					{
						nLength = 7;
						nPrecision = 2;
					}

					oCurElem = new GUIElementNumeric((__Usual)nLength, (__Usual)nPrecision, __Usual._NIL, oSize, (__Usual)sDesc);
				}
				else if (RT.__StringEquals(sType, "R"))
				{
					// GuiNum 2 or 3 gives a radio of that type, 4 a combo whose style depends on
					// GuiLogic, and 6 or 7 a combo of that style. Anything else gives a type 1
					// radio that carries the group label, which _DrawColumn keeps from widening
					// its column.
					if (oFieldCache.GuiNum == 2d || oFieldCache.GuiNum == 3d)
					{
						oCurElem = new GUIElementRadio((__Usual)oFieldCache.DataEnum, (__Usual)"", (__Usual)oFieldCache.GuiLogic, (__Usual)oFieldCache.GuiChar, (__Usual)oFieldCache.GuiNum, (__Usual)sDesc);
					}
					else if (oFieldCache.GuiNum == 4d)
					{
						if (oFieldCache.GuiLogic)
						{
							// Double-list box - select multiple from options
							oCurElem = new GUIElementComboBox((__Usual)oFieldCache.DataEnum, (__Usual)5, oSize, (__Usual)sDesc);
						}
						else
						{
							// List Box - selcect one from options
							oCurElem = new GUIElementComboBox((__Usual)oFieldCache.DataEnum, (__Usual)4, oSize, (__Usual)sDesc);
						}
					}
					else if (oFieldCache.GuiNum == 6d || oFieldCache.GuiNum == 7d)
					{
						oCurElem = new GUIElementComboBox((__Usual)oFieldCache.DataEnum, (__Usual)oFieldCache.GuiNum, oSize, (__Usual)sDesc);
					}
					else
					{
						oCurElem = new GUIElementRadio((__Usual)oFieldCache.DataEnum, (__Usual)((WindowCacheObject)oGEC).Label, (__Usual)oFieldCache.GuiLogic, (__Usual)oFieldCache.GuiChar, (__Usual)1, (__Usual)sDesc);
						lAddAndSkipSpecial = false;
					}
				}
				else if (sType == "D" || sType == "X")
				{
					// Characterfield (written on first line - like a checkbox)
					// Write gecs label on first line and the character fields next to that
					string sLabelText;
					// With GuiLogic set, the multiline shows the group label itself, so the
					// separate group label is left out.
					if (oFieldCache.GuiLogic)
					{
						sLabelText = ((WindowCacheObject)oGEC).Label;
						lAddAndSkipSpecial = false;
					}
					else
					{
						sLabelText = "";
					}
					if (RT.Empty((__Usual)((WindowCacheObject)oGEC).Label))
					{
						lAddAndSkipSpecial = false;
					}
					// Convert.ToInt32 rounds the double GuiNum; a result of zero is treated as one
					// line.
					int nLines = Convert.ToInt32(oFieldCache.GuiNum); // in multi-line text-edit
					if (RT.Empty((__Usual)nLines))
					{
						nLines = 1;
					}
					GUIElementMultiLine oElemMultiLine = new GUIElementMultiLine((__Usual)new __Array(new __Usual[] { (__Usual)oFieldCache.Width, (__Usual)oFieldCache.Height }), (__Usual)nLines, (__Usual)sLabelText, (__Usual)sDesc, oWindow, (__Usual)oGEC.OwnerAlignment);
					if (sType == "X")
					{
						oElemMultiLine.RichText = true;
					}
					oCurElem = oElemMultiLine;
				}
				else
				{
					Lib.DebugOutput((__Usual)"DynamicGUIDrawer:AddGroupCache() Unknown type!");
					Lib.DebugOutput((__Usual)("   Type: '" + sType + "' FlagNo: " + oFieldCache.GroupElement.Group.Flag.FlagNo + " Group: " + oFieldCache.GroupElement.Group.GroupNo + " Element: " + oFieldCache.GroupElement.GroupElementNo + " Field: " + oFieldCache.FieldNo));
					continue; // up to the next element
				}
				if (oFieldCache.LabelShow == 2)
				{
					// Created after the control so it ends up to the right of it in the row.
					oLabel2 = new GUIElementFixedText((__Usual)((WindowCacheObject)oFieldCache).Label);
				}
				oCurElem.OwnerAlignment = (__Usual)oFieldCache.OwnerAlignment;
				oCurElem.FieldCache = oFieldCache;
				oCurElem.GroupElementCache = oGEC;
				// For teh dynamic refresh subobject
				if (RT.__StringEquals(sType, "l"))
				{
					// The default used for enabling comes from the field's default value that
					// matches its type.
					oCurElem.DefaultEnableVal = (__Usual)oFieldCache.DefaultLogic;
				}
				else if (RT.__StringEquals(sType, "N"))
				{
					oCurElem.DefaultEnableVal = (__Usual)oFieldCache.DefaultNum;
				}
				else
				{
					oCurElem.DefaultEnableVal = (__Usual)oFieldCache.DefaultChar;
				}

				// Add gecs label on first line
				// Add dataentry fields beneath on remaining lines
				if (i == 1 && lAddAndSkipSpecial)
				{
					RT.AAdd(aCtl, oGuiElemGroupHeader);
				}

				if (!RT.Empty(oLabel))
				{
					RT.AAdd(aCtl, oLabel);
					// Label is set to whichever label exists; with both kinds set, the one after
					// the control wins.
					oCurElem.Label = oLabel;
				}
				RT.AAdd(aCtl, __Usual.op_Implicit(oCurElem));
				if (!RT.Empty(oLabel2))
				{
					RT.AAdd(aCtl, oLabel2);
					oCurElem.Label = oLabel2;
				}

				// Sets dataflow from and to this control
				oCurElem.SetReadOnly(oFieldCache.ReadOnly);
				// Becomes true once any field is writable and not disabled by another field, and
				// never goes back to false.
				if (!lHasEnablingField)
				{
					lHasEnablingField = !oFieldCache.ReadOnly && (oFieldCache.DisabledBy == null || oFieldCache.DisabledBy.Length == 0);
				}
			}
			// The remove button is tied to the group element cache so it can act on it.
			if (oProperties.DrawRemoveButton)
			{
				oCurElem = new GUIElementRemoveButton();
				oCurElem.GroupElementCache = oGEC;
				RT.AAdd(aCtl, __Usual.op_Implicit(oCurElem));
			}
			// The leading slot is a checkbox when some field can be enabled, and otherwise a blank
			// 13 by 20 text, so every such row starts with one element.
			if (lAddCheckBoxBeforeLabel)
			{
				GUIElement oGuiElemSpacing;
				if (lHasEnablingField)
				{
					oGuiElemSpacing = new GUIElementLogical();
				}
				else
				{
					oGuiElemSpacing = new GUIElementFixedText((__Usual)"", new Dimension((__Usual)13, (__Usual)20));
				}
				RT.ASize(aCtl, RT.ALen(aCtl) + 1);
				RT.AIns(aCtl, 1u);
				aCtl.__SetElement(__Usual.op_Implicit(oGuiElemSpacing), 0);
			}

			// Stored as one row, and the same array is returned, so later changes by the caller
			// affect the stored row.
			this.Add((__Usual)aCtl);
			return aCtl;
		}
	}

	public virtual uint GetMaxLabelWidth(Window oWin, uint nLabelColumn)
	{
		// Every width getter measures through _CalculateSizes first, which reuses cached values
		// for the same column.
		this._CalculateSizes(oWin, nLabelColumn);
		return nMaxLabelWidth;
	}

	public virtual uint GetMaxLabelWidth(Window oWin)
	{
		return GetMaxLabelWidth(oWin, 1u);
	}

	public virtual uint GetMaxElemsWidthNoLabel(Window oWin, uint nLabelColumn)
	{
		this._CalculateSizes(oWin, nLabelColumn);
		return nMaxElemsWidthNoLabel;
	}

	public virtual uint GetMaxElemsWidthNoLabel(Window oWin)
	{
		return GetMaxElemsWidthNoLabel(oWin, 1u);
	}

	public virtual GroupBox GroupBorder
	{
		get
		{
			// Null unless a Draw drew a border.
			return this.oGroupBorder;
		}
	}

	public virtual __Array GUIElements
	{
		get
		{
			// Returns the live row array, so changes by callers alter what the next Draw lays out.
			return this.aGUIElements;
		}
	}

	public virtual uint GetMaxElemsWidthHasLabel(Window oWin, uint nLabelColumn)
	{
		this._CalculateSizes(oWin, nLabelColumn);
		return nMaxElemsWidthHasLabel;
	}

	public virtual uint GetMaxElemsWidthHasLabel(Window oWin)
	{
		return GetMaxElemsWidthHasLabel(oWin, 1u);
	}
}
