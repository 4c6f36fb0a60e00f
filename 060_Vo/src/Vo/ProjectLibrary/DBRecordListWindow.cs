/*
 * A record list window whose columns come from parallel arrays of field specs, captions, widths
 * and type codes. BuildListView creates one list column per caption plus a hidden zero-width
 * "ITEM" column. _BuildListViewItem fills a row by reading each cell through GetDBRecordVal,
 * formatting the text by type code and storing a sortable value. Properties opens an edit dialog:
 * a bound GUI-element dialog if aDialogGUIElements is set, otherwise an array-driven dialog. After
 * editing an existing record it notifies the owner and refreshes the row. Copy, CopyMultiple and
 * Delete act on the current selection, and the Delete key triggers Delete.
 */
namespace Vo.ProjectLibrary
{
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vo.Library;
using DBRecord = Torvoza.Galtenix.Classes.DBRecord;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class DBRecordListWindow : DBRecordListWindowCommon
	{
	public DBRecordListWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// Column spec per position, read by index alongside the other column arrays. An entry is
	/// either a property name string, or an array whose first element picks the kind: 2 reads a
	/// sub-object then a property on it, 1 sends a method with a parameter.
	/// </summary>
	protected Vulcan.__Array aListViewColumFields;
	/// <summary>
	/// Captions; BuildListView makes one column per entry, so the field and width arrays must be at
	/// least this long.
	/// </summary>
	protected Vulcan.__Array aListViewColumNames;
	protected Vulcan.__Array aListViewColumWidth;
	/// <summary>
	/// Optional type codes per column such as "I", "N", "Price"; it may be shorter than the other
	/// arrays, and the readers check its length first.
	/// </summary>
	protected Vulcan.__Array aListViewColumType;
	/// <summary>
	/// When set, Delete does nothing and the array-driven dialog is opened read-only.
	/// </summary>
	protected bool lReadOnly = false;
	public virtual DBRecord __PropertiesUsingArrays(DBRecord oItem)
	{
		DBRecord uRet = null;
		DynamicGUIDialog oDialog;
		Vulcan.__Array aVal, aResult;
		uint n, aLen;

		 // Every field entry is cast to string and used as a property name, so this path expects
		 // plain string specs, not the array forms GetDBRecordVal accepts.
		 aLen = VulcanRTFuncs.Functions.ALen(this.aListViewColumFields);
		aResult = VulcanRTFuncs.Functions.ArrayCreate(aLen);
		for (n = 1; n <= aLen; n++)
			{
			aResult[((int)(n-1))] = VulcanRTFuncs.Functions.IVarGet(oItem, VulcanRTFuncs.Functions.String2Symbol( (string) (this.aListViewColumFields[((int)(n-1))]) ));
			}			
		// The default caption is written back into cDialogCaption, so later dialogs reuse it.
		if (VulcanRTFuncs.Functions.Empty( this.cDialogCaption ))
			{
			this.cDialogCaption = Languages.Language.GetLang("LANG_PROPERTIES");
			}
		oDialog = new DynamicGUIDialog(__Usual.op_Implicit(this), 1, this.cDialogCaption,this.aListViewColumNames, this.aListViewColumType, aResult, true,  this.aDialogElementWidths,  this.aDialogCharacterWidths  );
		if (this.lReadOnly) 
			{
			oDialog.SetReadOnly(true);
			}
		oDialog.Show( 1 );
		// Result 1 is the accept case; the values are copied back by the same index order they
		// were read in, and the record is saved before it is returned.
		if (oDialog.Result == 1)
			{
			aVal = oDialog.Values;
			for (n=1; n<=aLen; n++)
				{
				VulcanRTFuncs.Functions.IVarPut(oItem, VulcanRTFuncs.Functions.String2Symbol( (string) (this.aListViewColumFields[ (int)(n-1) ]) ), aVal[ (int)(n-1) ]);
				}
			oItem.Save();
			uRet = oItem;
			}
		else
			{
			uRet = null;
			}
		return uRet;
	}
[Vulcan.Internal.ClipperCallingConvention()]
	public virtual void Copy(params Vulcan.__Usual[] args) 
	{
		DBRecord oItem, oNewItem; 
		Vulcan.__Array aArray;
		uint n, aLen;

		 // Each copy is saved right away and inserted after the selection, so with several records
		 // selected every copy lands at the insertion point, not next to its source.
		 aArray = this.GetSelectedDBRecords(  );
		 aLen = VulcanRTFuncs.Functions.ALen(aArray);
		for (n = 1; n <= aLen; n++)
			{
			oItem      = (DBRecord) Vulcan.__Usual.ToObject(aArray[(int)(n-1) ]);
			oNewItem = oItem.Copy();
			oNewItem.Save();
			this.AddAfterSelected(oNewItem);
			}
	}
	/// <summary>
	/// Returns the cell value of column nColId, counted from 1, and returns "" when there is no
	/// list view, no record or no resolvable source. For a spec like {2, "Customer", "Name"} it
	/// reads the record's Customer property, then that object's Name.
	/// </summary>
	public virtual Vulcan.__Usual GetDBRecordVal(DBRecord oItem, uint nColId)
	{
		Vulcan.__Usual uRet = Vulcan.__Usual._NIL;
		__Symbol sName;
		DBRecord od;
		__Symbol symMethod;
		Vulcan.__Usual uParameter;

		 if ( (VulcanRTFuncs.Functions.Empty( this.oListView )) || (VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) ))  )
			{
			uRet = "";
			}
		else
			{
			od = null;
			// Empty symbols stand for "no property" and "no method" until a spec branch fills them
			// in.
			sName = new __Symbol((string) null);
			symMethod = new __Symbol((string) null);
			uParameter = Vulcan.__Usual._NIL;
			if ( VulcanRTFuncs.Functions.IsString( this.aListViewColumFields[(int)((int)nColId-1)])  )
				{
				sName = VulcanRTFuncs.Functions.String2Symbol((string) (this.aListViewColumFields[(int)((int)nColId-1)]));
				od = oItem;
				}
			else
				{
				if ( VulcanRTFuncs.Functions.IsArray( this.aListViewColumFields[(int)((int)nColId-1)])  )
					{ // We got an Array
					Vulcan.__Array aValues = (Vulcan.__Array) (this.aListViewColumFields[(int)((int)nColId-1)]);
					if (aValues[0] == 2)
						{ // We got an object
						od = (DBRecord) Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet( oItem, (string) aValues[1]) );
						sName = VulcanRTFuncs.Functions.String2Symbol((string) (aValues[2]) );
						}
					else
						{ // We got a method
						// Kind 1 keeps the record itself as the target and sets symMethod, which
						// later forces the Send branch.
						if (aValues[0] == 1)
							{ // We do not wish to create an object but to send a message to the DBRecord!
							od           = oItem;
							symMethod  = (__Symbol) aValues[1];
							uParameter = aValues[2];
							}
						}
					}
				}
			// A spec that is neither a string nor a known array kind leaves od null and yields "".
			if ( VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(od) )  )
				{
				uRet = "";
				}
			else
				{
				Vulcan.__Usual udRet;
				// A direct property read needs no method spec, and either an access on the target
				// or a NOIVARGET method on the record.
				if ( (VulcanRTFuncs.Functions.IsAccess( od, sName ) || VulcanRTFuncs.Functions.IsMethod( oItem, "NOIVARGET")) && VulcanRTFuncs.Functions.Empty( symMethod ) )
					{
					udRet = VulcanRTFuncs.Functions.IVarGet(od, sName);
					}
				else
					{ // We have to call a method
					if ( VulcanRTFuncs.Functions.IsMethod( od, symMethod )  )
						udRet = VulcanRTFuncs.Functions.Send(__Usual.op_Implicit(od), symMethod, uParameter);
					else
						{
						// No readable property or callable method: the warning goes to debug
						// output, and the cell shows empty text.
						global::Library.Functions.DebugOutput("WARNING No access: '" + VulcanRTFuncs.Functions.AsString( sName) + "' or no method: '" + VulcanRTFuncs.Functions.AsString( symMethod ) + "' IN " +  VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(od)) );
						global::Library.Functions.DebugCallStack(); // Debug Output
						return "";
						}
					}
				uRet = udRet;
				}
			}
		return uRet;
	}
	public virtual DBRecord __PropertiesUsingGUIElements(DBRecord oItem)
	{
		DBRecord uRet;
		string ccColumnName = "";
		DynamicDrawerDBRecordDialog oDialog;
		DynamicGUIDrawer oGUIDrawer;
		GUIElementDBItemContainer oGUIContainer;
		__Symbol symTextVariable;
		uint n, aLen; GUIElement oGE;

		 oGUIDrawer = new DynamicGUIDrawer();
		oGUIContainer = new GUIElementDBItemContainer();
		aLen = VulcanRTFuncs.Functions.ALen(this.aDialogGUIElements);
		for (n = 1; n <= aLen; n++)
			{
			ccColumnName = (string) (this.aListViewColumNames[ (int)((int)n-1) ]);
			oGE = (GUIElement) Vulcan.__Usual.ToObject(this.aDialogGUIElements[(int)((int)n-1)]);
			if ( VulcanRTFuncs.Functions.IsInstanceOf( oGE, "GUIELEMENTLOGICAL" )  )
				{
				symTextVariable = new __Symbol("CHECKED");
				}
			else
				{
				if ( VulcanRTFuncs.Functions.IsInstanceOf( oGE, "GUIELEMENTNUMERIC" )  )
					{
					symTextVariable = new __Symbol("VALUE");
					}
				else
					{
					if ( VulcanRTFuncs.Functions.IsInstanceOf( oGE, "GUIELEMENTABSTRACTTEXT" )  )
						{ // This handles all abstract text element e.g. TextBox, MLETextBox, SingleLineEditControl
						symTextVariable = new __Symbol("TEXTVALUE");
						}				
					else
						{
						global::Library.Functions.DebugOutput("DBRecordListWindowCommon:__PropertiesUsingGUIElements() - uable to bind element: " +  VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(oGE)) );
						oGUIDrawer.Add(ccColumnName, __Usual.op_Implicit(oGE) ); // just add it
						continue;
						}
					}
				}
			if (this.lGUIElementsDialogAsReadOnly) 
				{
				oGUIDrawer.Add(ccColumnName, oGUIContainer.bindOnlyRead( __Usual.op_Implicit(oGE), symTextVariable, VulcanRTFuncs.Functions.String2Symbol( (string) (this.aListViewColumFields[(int)((int)n-1)]))            ) );
				}
			else
				{
				oGUIDrawer.Add(ccColumnName, oGUIContainer.bind( __Usual.op_Implicit(oGE), symTextVariable, VulcanRTFuncs.Functions.String2Symbol( (string) (this.aListViewColumFields[(int)((int)n-1)])) ) );
				}
			}
		oDialog = new DynamicDrawerDBRecordDialog(__Usual.op_Implicit(this),  __Usual.op_Implicit(oGUIDrawer), __Usual.op_Implicit(oGUIContainer), __Usual.op_Implicit(oItem), this.cDialogCaption, Vulcan.__Usual._NIL, this.lGUIElementsDialogAsReadOnly  );
		oDialog.Show(  );
		if ( oDialog.Result == 1 )
			{
			uRet = oDialog.DBRecord;
			}
		else
			{
			uRet = null;
			}
		return uRet;
	}
	/// <summary>
	/// Fills one row; the column symbols have to match the NameSym values set in BuildListView, or
	/// SetText and SetValue address no column.
	/// </summary>
	public override void _BuildListViewItem(Vulcan.VO.ListViewItem oLVI, DBRecord oItem, uint nRowNo)
	{
		uint n, aLen;
		__Symbol symCol;
		ListViewColumn oColumn;
		Vulcan.__Usual uValue;
		Vulcan.__Usual cText;

		aLen = VulcanRTFuncs.Functions.ALen(aListViewColumFields);
        for (n = 1; n <= aLen; n++)
        { // Show all DBColumns
            symCol = new __Symbol((string) null);
            if (VulcanRTFuncs.Functions.IsString(aListViewColumFields[(int)((int)n - 1)]))
            {
                symCol = VulcanRTFuncs.Functions.String2Symbol((string)aListViewColumFields[(int)((int)n - 1)]);
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsArray(aListViewColumFields[(int)((int)n - 1)]))
                { // We got an Array
                    // For array specs the symbol joins the second and third spec elements, the
                    // same rule BuildListView uses, e.g. {2, "Customer", "Name"} becomes
                    // CustomerName.
                    symCol = VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString(aListViewColumFields.__GetElement(new int[] { (int)n - 1, 1 })) + VulcanRTFuncs.Functions.AsString(aListViewColumFields.__GetElement(new int[] { (int)n - 1, 2 })));
                }
            }
            uValue = this.GetDBRecordVal(oItem, n);
            cText = "";
            // The type array may be missing or shorter than the field array; those columns fall
            // through to plain text.
            if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && VulcanRTFuncs.Functions.ALen(this.aListViewColumType) >= n)
            {
                if (this.aListViewColumType[(int)((int)n - 1)] == "I")
                {
                    cText = global::Library.Functions.FormatIntegerString(uValue);
                }
                else
                {
                    if (this.aListViewColumType[(int)((int)n - 1)] == "N")
                    {
                        cText = global::Library.Functions.FormatNumberString(uValue);
                    }
                    else
                    {
                        if (this.aListViewColumType[(int)((int)n - 1)] == "Price")
                        {
                            cText = global::Library.Functions.FormatPriceString(uValue);
                        }
                        else
                        {
                            // Columns with other type codes still get date formatting when the
                            // value is a date.
                            if (VulcanRTFuncs.Functions.IsDate(uValue))
                            {
                                cText = global::Library.Functions.FormatDateString(uValue);
                            }
                            else
                            {
                                cText = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AsString(uValue), "\r\n", ";"); // ListView does not support Multi-Line items
                            }
                        }
                    }
                }
            }
            else
            {
                cText = VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AsString(uValue), "\r\n", ";"); // ListView does not support Multi-Line items
            }

            // A single space replaces empty text because the list view rejects empty item text.
            if (VulcanRTFuncs.Functions.Empty(cText)) cText = " ";  // Empty is not allowed 
            oLVI.SetText(cText, symCol);
            // Numeric types store a converted number as the item value so sorting compares
            // numbers, not formatted text; other columns store the raw value.
            if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && n <= VulcanRTFuncs.Functions.ALen(this.aListViewColumType) && this.aListViewColumType[(int)((int)n - 1)] == "I")
            {
                oLVI.SetValue(global::Library.Functions.FromDBToInt(uValue), symCol);   // Make the ListView numeric sortable
            }
            else
                if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && n <= VulcanRTFuncs.Functions.ALen(this.aListViewColumType) && (this.aListViewColumType[(int)((int)n - 1)] == "N" || this.aListViewColumType[(int)((int)n - 1)] == "Price"))
            {
                oLVI.SetValue(global::Library.Functions.FromDBToFloat(uValue), symCol);	// Make the ListView numeric sortable
            }
            else
            {
                oLVI.SetValue(uValue, symCol);	// Set Value for possible AutoSort
            }
        }

		// The check state comes from the named record property if set, or else the window default;
		// a missing property is only reported, leaving the check state unchanged.
		if (!VulcanRTFuncs.Functions.Empty( this.cCheckBoxValueField ))
			{
			if (VulcanRTFuncs.Functions.IsAccess( oItem, VulcanRTFuncs.Functions.String2Symbol( this.cCheckBoxValueField ) ))
				{
				oLVI.Checked = VulcanRTFuncs.Functions.IVarGet(oItem, VulcanRTFuncs.Functions.String2Symbol(this.cCheckBoxValueField));
				}
			else
				{
				VulcanRTFuncs.Functions.QOut("No access " + VulcanRTFuncs.Functions.AsString(this.cCheckBoxValueField) + " in " +  VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(oItem)));
				}
			}
		else
			{
			oLVI.Checked = this.lDefaultCheckBoxValue;
			}
		oLVI.ImageIndex = this.GetImageIndex(oItem);
		oLVI.OverlayImageIndex = this.GetOverlayImageIndex(oItem);
		oColumn = (ListViewColumn) Vulcan.__Usual.ToObject(this.oListView.GetColumn(1));
		// The record is stored under the first column's symbol so the row can be traced back to
		// its record.
		oLVI.SetValue(__Usual.op_Implicit(oItem), oColumn.NameSym );  // Will be needed e.g. for sorting.
		// The hidden "ITEM" column gets a description only when the window defines
		// GetListItemDesc.
		if (VulcanRTFuncs.Functions.IsMethod(this, "GETLISTITEMDESC"))
			{
			oLVI.SetValue(this.GetListItemDesc(__Usual.op_Implicit(oItem), oItem.Name), new __Symbol("ITEM") );
			}
	}
[Vulcan.Internal.ClipperCallingConvention()]
	public override void BuildListView(params Vulcan.__Usual[] args) 
	{
		ListViewColumn oColumn;
		uint n, aLen;

		// Widths are read by the same index as names, so the width array must be at least as long
		// as the name array.
		aLen = VulcanRTFuncs.Functions.ALen(this.aListViewColumNames);
        for (n = 1; n <= aLen; n++)
        {
            oColumn = new ListViewColumn();
            if (VulcanRTFuncs.Functions.IsString(this.aListViewColumFields[(int)((int)n - 1)]))
            {
                oColumn.NameSym = VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields[(int)((int)n - 1)]);
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsArray(this.aListViewColumFields[(int)((int)n - 1)]))
                { // We got an Array
                    oColumn.NameSym = VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { (int)n - 1, 1 })) + VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { (int)n - 1, 2 })));
                }
            }
            oColumn.Caption = this.aListViewColumNames[(int)((int)n - 1)];
            oColumn.Width = this.aListViewColumWidth[(int)((int)n - 1)];

            // Numeric-like types "N", "Price", "R", "I" and "IP" are aligned right; columns past
            // the end of the type array keep the default.
            if (!VulcanRTFuncs.Functions.Empty(aListViewColumType) && n <= VulcanRTFuncs.Functions.ALen(aListViewColumType))
            {
                // Numeric-like column types are right-aligned; columns past the end of the type
                // array keep the default alignment.
                if (aListViewColumType[(int)((int)n - 1)] == "N" || aListViewColumType[(int)((int)n - 1)] == "Price" || aListViewColumType[(int)((int)n - 1)] == "R" || aListViewColumType[(int)((int)n - 1)] == "I" || aListViewColumType[(int)((int)n - 1)] == "IP")
                {
                    oColumn.Alignment = (uint)System.Windows.Forms.HorizontalAlignment.Right;
                }
            }
            this.oListView.AddColumn(oColumn);
        }
        // The zero-width "ITEM" column is appended last, so ColumnCount right after adding it is
        // that column's number, kept in nObjectCol.
        oColumn = new ListViewColumn();
        oColumn.NameSym = new __Symbol("ITEM");
        oColumn.Width = 0;
        this.oListView.AddColumn(oColumn);
        this.nObjectCol = (int)this.oListView.ColumnCount;
	}
[Vulcan.Internal.ClipperCallingConvention()]
	public virtual void CopyMultiple(params Vulcan.__Usual[] args) 
	{
		DBRecord oItem;
		Vulcan.__Array oDB;
		long nCount;
		_DialogWindow _Dialog;
		uint n, m, oDBLen;

		// Copy the selected Element and add it after the selected element
		oDB = this.GetSelectedDBRecords( );
		oDBLen = VulcanRTFuncs.Functions.ALen(oDB);
		if (oDBLen == 0) return;

		// One-field prompt for the number of copies, prefilled with "1".
		_Dialog = new _DialogWindow(this, 1, Languages.Language.GetLang("LANG_COPY_MULTIPLE"), new __Array( new  Vulcan.__Usual[]{ Languages.Language.GetLang("LANG_COUNT") }), new __Array( new  Vulcan.__Usual[]{ "S" }), new __Array( new  Vulcan.__Usual[]{ "1" }));
		_Dialog.Show( 1 );
		if (_Dialog.Result == 1)
			{
			// Negative or non-numeric input is clamped to 0, so no copies are made.
			nCount = (uint)Math.Max(0, (int)VulcanRTFuncs.Functions.Val((string) (_Dialog.Values[0]) ) );
			for (n = 1; n <= oDBLen; n++)
				{
				oItem     = (DBRecord) Vulcan.__Usual.ToObject(oDB[ (int)(n-1) ]);
				for (m = 1; m <= nCount; m++)
					{
					// Each further copy is made from the previous copy, not the source, and the
					// loop for this source stops if Copy returns null.
					oItem = oItem.Copy();
					if (oItem == null)
						break;
					oItem.Save();
					this.AddAfterSelected(oItem);
					}
				}
			}
	}
[Vulcan.Internal.ClipperCallingConvention()]
	public virtual unsafe void Delete(params Vulcan.__Usual[] args) 
	{
		Vulcan.__Array oDB;
		DBRecord oItem;
		uint n, oDBLen;
		string cText = "";

		// Read-only windows ignore deletion, including deletion started from the Delete key.
		if (this.lReadOnly) return;
		oDB = this.GetSelectedDBRecords(  );
		oDBLen = VulcanRTFuncs.Functions.ALen(oDB);
		if ( oDBLen == 0)
			{
	 		}
		else
			{
			if ( oDBLen == 1 )
				{
				oItem = (DBRecord) Vulcan.__Usual.ToObject(oDB[(int)0   ]);
				// A single record is named in the confirmation text when it has a name; otherwise
				// a generic message is used.
				if ( !VulcanRTFuncs.Functions.Empty( oItem.Name  ) )
					{
					cText = Languages.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oItem.Name;
					}
				else
					{
					cText = Languages.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT");
					}
				if ( global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DELETE"),  cText, this )  )
					{
					this.Remove(  oItem );
					}
   				}
			else
				{
				if ( oDBLen > 1 )
					{
					if ( global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DELETE"), Languages.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this )  )
						{
						global::Library.Functions.ShowWaitCursor();
						// Window redrawing is locked while several rows are removed and unlocked
						// afterwards with a null handle.
						VulcanVOWin32APILibrary.Functions.LockWindowUpdate(oListView.Handle());
						for (n = 1; n <= oDBLen; n++)
							{
							oItem = (DBRecord) Vulcan.__Usual.ToObject(oDB[ (int)(n-1)]);
							this.Remove( oItem );
							}
						VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
						global::Library.Functions.ShowNormalCursor();
						}
					}
				}
			}
	}
[Vulcan.Internal.ClipperCallingConvention()]
	public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] args) 
	{
		DBRecord tRecord;
		tRecord = this.GetSelectedDBRecord();
		// Double-clicking empty space selects nothing, so DoOpen is skipped.
		if ((!VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(tRecord) ))) DoOpen( tRecord );
		return Vulcan.__Usual._NIL;
	}
	public virtual Vulcan.__Array ListViewColumFields
	{
		 set
			{
			 this.aListViewColumFields = value;
			 }
	}
	public virtual Vulcan.__Array ListViewColumNames
	{
		get
			{
			Vulcan.__Array ArrayResult;
			ArrayResult = this.aListViewColumNames;
			return ArrayResult;
			}
		 set
			{
			 this.aListViewColumNames = value;
			}
	}
	public virtual Vulcan.__Array ListViewColumType
	{
		get
			{
			Vulcan.__Array ArrayResult;
			ArrayResult = this.aListViewColumType;
			return ArrayResult;
			}
		 set
			{
			 this.aListViewColumType = value;
			 }
	}
	public virtual Vulcan.__Array ListViewColumWidth
	{
		 set
			{
			 this.aListViewColumWidth = value;
			 }
	}
[Vulcan.Internal.ClipperCallingConvention(@"oControl", @"wKeyCode")]
	public override void OnKey(params Vulcan.__Usual[] args) 
	{
		// Unpack the arguments.
		Vulcan.__Usual oControl = Vulcan.__Usual._NIL;
		Vulcan.__Usual wKeyCode = Vulcan.__Usual._NIL;
		// Missing arguments stay NIL, so the base handler still runs with whatever was passed.
		if (args != null && args.Length > 0)
			{
			oControl = args[0];
			if (args.Length > 1)
				{
				wKeyCode = args[1];
				}
			}
		base.OnKey(oControl, wKeyCode);
		// 46 is the Windows virtual-key code for Delete; it is handled after the base handler.
		if (wKeyCode == 46u)
			{
			 Delete(  );
			}
	}
	/// <summary>
	/// Edits oItem, or the selected record if oItem is empty, and returns the record on accept or
	/// null on cancel or when nothing is selected.
	/// </summary>
	public virtual DBRecord Properties(DBRecord oItem)
	{
		if (VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) ))	oItem = this.GetSelectedDBRecord(  );
		if ( !VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem) )  )
			{
			// IsNew is read before the dialog runs, so the check below reflects whether the record
			// was new when editing began.
			bool lAdd = oItem.IsNew;
			if (!VulcanRTFuncs.Functions.Empty( this.aDialogGUIElements))
				{
				oItem = this.__PropertiesUsingGUIElements(oItem);
				}
			else
				{
				oItem = this.__PropertiesUsingArrays(oItem);
				}
			if (!VulcanRTFuncs.Functions.Empty( __Usual.op_Implicit(oItem)  ))
				{
				// Only existing records notify the owner with UPDATE and refresh their row here;
				// new records are returned without either step.
				if ( !lAdd )
					{
					if ( VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY" )  )
						{
						VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATE"), __Usual.op_Implicit(oItem));
						}
					this._UpdateItem( oItem, new __Symbol("UPDATE") );
					}
				return oItem;
				}
			}
		return null;
	}
	public virtual bool ReadOnly
		{
		get
			{
			bool l_ret;
			l_ret = this.lReadOnly;
			return l_ret;
			}
		set
			{
			this.lReadOnly = value;
			}
	}
	public override bool DoExport2Excel(Vo.Library.ExcelListWriter oWriter, int nHeaderStyle)
		{
		try
			{
			// cListHeader takes precedence, and the window caption is used when it is empty.
			oWriter.AppendHeader((string)(!VulcanRTFuncs.Functions.Empty(this.cListHeader) ? (Vulcan.__Usual)this.cListHeader : this.Caption), nHeaderStyle);
			oWriter.FillGeneratedInfo();
			oWriter.WriteListWindow (this, this.ListViewColumNames, this.ListViewColumType);
			}
		catch (Integration.Office.ExcelWrapperException e)
			{
			(new ErrorBox(Vulcan.__Usual._NIL, (e).Message)).Show();
			return false;
			}
		return true;
		}
}
}
