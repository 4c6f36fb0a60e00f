/*
 * Holds a grid of GUI elements as rows of element lists and runs bulk operations over it:
 * clearing, defaults, read-only, focus, loading field data and saving to a field data manager.
 * Callers address rows with 1-based indices and pass VO-style arrays, which are converted to and
 * from the nested lists. Saving takes one of two paths depending on MultipleEditMode, and in that
 * mode UpdateEnableDisableByControls attaches the remaining elements of each row to the row's
 * leading logical element. A column editor dialog at the end checks the column choices and ends
 * with result code 0, 1 or 2.
 */
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using static Torvoza.Galtenix.Utils;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.VOGUIClasses;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;




[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class GUIElementCollection
{
    /// <summary>
    /// Chooses the save path in SaveToManager and whether UpdateEnableDisableByControls attaches
    /// extra children to each row's leading logical element.
    /// </summary>
    bool lMultipleEditMode;
    /// <summary>
    /// Outer list is the rows and each inner list is one row's elements; the stored index is
    /// 0-based while every public row index is 1-based.
    /// </summary>
    List<List<GUIElement>> oGUIElements;

    /// <summary>
    /// nRowIndex is 1-based, so 1 inserts a new first row and Count + 1 appends; the VO array is
    /// converted to an object array and then to a list of GUIElement.
    /// </summary>
    public virtual void InsertGUIElementsRow( int nRowIndex, __Array aGUIElements)
    {
        oGUIElements.Insert( (nRowIndex - 1), ObjectArrayToList<GUIElement>((object[])Library.Functions.ToDotNetArray( aGUIElements )) );
    }

    /// <summary>
    /// Setting this after UpdateEnableDisableByControls has run does not attach children to the
    /// logical elements, because only that method does so.
    /// </summary>
    public virtual bool MultipleEditMode
    {
        get{
            return lMultipleEditMode;
        }
        set{
            lMultipleEditMode = value;
        }
    }

    /// <summary>
    /// The arguments are not read; every element in every row is cleared, row by row.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ClearAll( params __Usual[] _args)
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        foreach( var oRow in oGUIElements )
        {
            foreach( GUIElement oElement in oRow )
            {
                oElement.Clear( );
            }
        }
        
        return;
    }


    /// <summary>
    /// Builds a new VO array of row arrays on each get, so rows added or removed later do not
    /// appear in an array obtained earlier.
    /// </summary>
    public virtual __Array GUIElements
    {
        get{
            __Array aTempArray;
            #pragma warning disable 219
            __Array aReturn;
            #pragma warning restore 219
            
            aReturn = new __Array( new __Usual[0] );
            foreach( var oRow in oGUIElements )
            {
                aTempArray = Library.Functions.ToVoArray( oRow );
                AAdd( aReturn, aTempArray );
            }
            return aReturn;
        }
    }

    /// <summary>
    /// Returns the largest Height among the row's elements, or 0 for an empty row or an index out
    /// of range.
    /// </summary>
    public virtual int GetRowHeight( uint nRow)
    {
        int nMaxHeight;
        #pragma warning disable 219
        List<GUIElement> oRow;
        #pragma warning restore 219
        
        // nRow is unsigned, so the nRow < 1 test must run first; for nRow = 0 the subtraction
        // would wrap to the largest uint, and the short-circuit returns 0 before that happens.
        if( (nRow < 1) || (nRow - 1 >= oGUIElements.Count) )
        {
            Library.Functions.DebugOutput( "ERROR: wrong index given: " + AsString(nRow) );
            return 0;
        }
        
        nMaxHeight = 0;
        oRow = oGUIElements[(int)(nRow - 1)];
        foreach( GUIElement oElement in oRow)
        {
            // For heights 20, 35 and 18 the running maximum goes 20, 35, 35, giving 35.
            nMaxHeight = (int)Max( nMaxHeight, oElement.Height );
        }
        return nMaxHeight;
    }

    /// <summary>
    /// nRowIndex is 1-based like InsertGUIElementsRow, so 1 removes the first row.
    /// </summary>
    public virtual void RemoveGUIElementsRow( int nRowIndex)
    {
        oGUIElements.RemoveAt( (nRowIndex - 1) );
    }

    /// <summary>
    /// Flattens all rows in row order into one VO array, leaving out fixed text elements and, when
    /// lIncludeEmpty is false, elements whose Value is empty.
    /// </summary>
    public virtual __Array GetGUIElementsFlatNoFixedText( bool lIncludeEmpty)
    {
        __Array aReturn;
        aReturn = new __Array( new __Usual[0] );
        
        foreach( var oRow in oGUIElements )
        {
            foreach (GUIElement oElement in oRow)
            {
                if( IsInstanceOf(oElement, "GUIELEMENTFIXEDTEXT") ) continue;
                if( (lIncludeEmpty == false) && Empty( oElement.Value ) )
                {
                    continue;
                }
                AAdd( aReturn, __Usual.op_Implicit(oElement) );
            }
        }
        
        return aReturn;
    }

    /// <summary>
    /// aGUIElements is a 1-based two-dimensional VO array; each sub-array becomes one row, and rows
    /// may have different lengths.
    /// </summary>
    public GUIElementCollection( __Array aGUIElements )
    {
        #pragma warning disable 219
        int nRowCount;
        int nColCount;
        List<GUIElement> oCurrentRow;
        #pragma warning restore 219

        oGUIElements = new List<List<GUIElement>>();

        nRowCount = (int)ALen( aGUIElements);
        for( int i = 1; i <= nRowCount; i++ )
        {
            nColCount = (int)ALen( aGUIElements[i] );

            oCurrentRow = new List<GUIElement>();
            for( int j = 1; j <= nColCount; j++ )
            {
                // Each cell is unwrapped from its __Usual and cast to GUIElement, so a cell
                // holding another object type makes the cast throw.
                oCurrentRow.Add( (GUIElement)__Usual.ToObject(((__Usual)aGUIElements[i, j])) );
            }
            oGUIElements.Add( oCurrentRow );
        }
    }

    /// <summary>
    /// Passes every DynamicFieldData in aData to the single-item overload and keeps going after a
    /// failure; the result is false if any item failed, and true for an empty array.
    /// </summary>
    public virtual bool LoadFromDynamicFieldData( __Array aData )
    {
        #pragma warning disable 219
        bool lReturn;
        int nIndexDataField;
        DynamicFieldData oDynamicFieldData;
        #pragma warning restore 219
        
        lReturn = true;
        
        for( nIndexDataField = 1; nIndexDataField <= ALen(aData); nIndexDataField++ )
        {
            oDynamicFieldData = (DynamicFieldData)__Usual.ToObject(aData[(int)nIndexDataField]);
            if( LoadFromDynamicFieldData( oDynamicFieldData ) == false )
            {
                lReturn = false;
            }
        }
        
        return lReturn;
    }


    /// <summary>
    /// With MultipleEditMode set, only rows marked as changed are saved; otherwise every element is
    /// saved.
    /// </summary>
    public virtual void SaveToManager( FieldDataManager oFieldDataManager )
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        if( MultipleEditMode )
        {
            this.SaveToManagerMultipleMode( oFieldDataManager );
        }
        else
        {
            this.SaveToManagerFromLoaded( oFieldDataManager );
        }
    }

    /// <summary>
    /// Visits every element of every row in order and calls SaveValueToManager on each.
    /// </summary>
    void SaveToManagerFromLoaded( FieldDataManager oFieldDataManager )
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        foreach( var oRow in oGUIElements )
        {
            foreach( GUIElement oElement in oRow )
            {
                oElement.SaveValueToManager( oFieldDataManager );
            }
        }
    }

    /// <summary>
    /// Saves only rows whose first element is a checked logical element, writing that row's other
    /// elements and all children of any logical element among them through
    /// SaveValueToManagerNotLoaded.
    /// </summary>
    void SaveToManagerMultipleMode( FieldDataManager oFieldDataManager )
    {
        #pragma warning disable 219
        List<GUIElement> aElementsToSave;
        #pragma warning restore 219
        
        foreach( var oRow in oGUIElements )
        {
            // Empty rows are skipped; the first element must be exactly GUIElementLogical, since
            // GetType is compared and a subclass does not qualify, and its Value must be true.
            if( oRow.Count <= 0 ) continue;
            
            //only first element of row is always displayed
            //so find logical control
            if( oRow[0].GetType() != typeof(GUIElementLogical) )
            {
                continue;
            }
            if( (bool)oRow[0].Value == false ) continue; //element was not changed
            
            //only save if field was changed
            //also determine all elements of row that have to be saved (add all disabled children as well)
            aElementsToSave = new List<GUIElement>();
            foreach( GUIElement oElement in oRow )
            {
                if( oElement == oRow[0] ) continue; //first element is logical element (is ignored because it is not a real value-element)
                
                //.Contains uses .Equals, operates on address (.Equals in BaseClass not overwritten)
                if( aElementsToSave.Contains( oElement) == false )
                {
                    aElementsToSave.Add( oElement );
                
                    //if element is logical element add children elements as well
                    if( oElement.GetType() == typeof(GUIElementLogical) )
                    {
                        GUIElementLogical oLogical;
                        #pragma warning disable 219
                        uint nElements;
                        int i;
                        GUIElement oChildElement;
                        #pragma warning restore 219
                        
                        oLogical = (GUIElementLogical)oElement;
                        
                        // Both enabled and disabled children are included, so a disabled dependent
                        // field is still saved; children already collected are not added again.
                        nElements = ALen(oLogical.ChildrenElementsEnabledAndDisabled);
                        for( i = 1; i <= nElements; i++ )
                        {
                            oChildElement = (GUIElement)oLogical.ChildrenElementsEnabledAndDisabled[i];

                            //.Contains uses .Equals, operates on address (.Equals in BaseClass not overwritten)
                            if( aElementsToSave.Contains( oChildElement) == false )
                            {
                                aElementsToSave.Add( oChildElement );
                            }
                        }
                    }
                }
            }
            
            //save changed elements to manager
            foreach( GUIElement oElement in aElementsToSave )
            {
                oElement.SaveValueToManagerNotLoaded( oFieldDataManager );
            }
        }
    }

    /// <summary>
    /// The arguments are not read; SetDefaultVal is called on every element of every row.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void SetDefaultValues( params __Usual[] _args)
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        foreach( var oRow in oGUIElements )
        {
            foreach( GUIElement oElement in oRow)
            {
                oElement.SetDefaultVal();
            }
        }
    }

    /// <summary>
    /// Tries rows from 1 upward and stops at the first row for which SetRowFocus returns true; if
    /// none does, focus is left as it was.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void SetFirstTabControl( params __Usual[] _args)
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        for( int i = 1; i <= oGUIElements.Count; i++ )
        {
            if( SetRowFocus( (uint)i ) == true ) break;
        }
    }

    /// <summary>
    /// Passes lValue to SetReadOnly on every element, fixed text included.
    /// </summary>
    public virtual void SetReadOnly( bool lValue )
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        foreach( var oRow in oGUIElements )
        {
            foreach( GUIElement oElement in oRow )
            {
                oElement.SetReadOnly( lValue );
            }
        }
    }


    /// <summary>
    /// Links each element whose FieldCache lists DisabledBy entries to controlling logic through
    /// _AddElementToLogic, trying its own row first and then every row from 1. In multiple edit
    /// mode it then attaches each row's remaining elements to that row's leading logical element.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void UpdateEnableDisableByControls( params __Usual[] _args)
    {
        #pragma warning disable 219
        uint nIndexRow;
        uint nCountRow;
        FieldCache oFieldCache;
        string[] aDisabledBy;
        uint nRowWhereFound;
        List<GUIElement> oRow;
        #pragma warning restore 219
        
        nCountRow = (uint)oGUIElements.Count;
        nIndexRow = 0;
        foreach( var oRowTemp in oGUIElements )
        {
            oRow = oRowTemp;
            // Incremented before use, so the first row is passed to _AddElementToLogic as 1,
            // matching the 1-based row numbers used elsewhere.
            nIndexRow++;
            
            foreach( GUIElement oElement in oRow )
            {
                if( IsInstanceOf(oElement, "GUIELEMENTFIXEDTEXT") ) continue;
                
                oFieldCache = oElement.FieldCache;
                if( !Empty( oFieldCache ) )
                {
                    aDisabledBy = oFieldCache.DisabledBy;
                    if( ( aDisabledBy != null ) && ( aDisabledBy.Length > 0 ) )
                    {
                        // search if exists this row
                        if( _AddElementToLogic( nIndexRow, oElement, aDisabledBy ) == false )
                        {
                            // Fallback scan when the element's own row did not accept it: with 4
                            // rows and own row 3 failing, rows 1, 2, 3 and 4 are tried in turn
                            // until one returns true; if none does, the element is left unlinked.
                            for( nRowWhereFound = 1; nRowWhereFound <= nCountRow; nRowWhereFound++ )
                            {
                                if( _AddElementToLogic( nRowWhereFound, oElement, aDisabledBy ) == true ) break;
                            }
                        }
                    }
                }
            }
        }
        
        // add empty values
        if( MultipleEditMode )
        {
            // Runs only after the first pass, so elements with DisabledBy entries are already
            // linked there and are excluded from the children added below.
            foreach( var oRowTemp in oGUIElements )
            {
                oRow = oRowTemp;
                if( oRow.Count <= 0 ) continue;
                
                //only first element of row is always displayed
                //so find logical control
                if( oRow[0].GetType() != typeof(GUIElementLogical) )
                {
                    continue;
                }
                GUIElementLogical oLogical;
                oLogical = (GUIElementLogical)oRow[0];
                
                foreach( GUIElement oElement in oRow )
                {
                    if( oElement == oLogical ) continue;
                    // An element becomes a child of the row's logical element when it has no
                    // FieldCache, or its DisabledBy list is null or empty.
                    if( Empty( oElement.FieldCache ) || (oElement.FieldCache.DisabledBy == null) || oElement.FieldCache.DisabledBy.Length == 0 )
                    {
                        oLogical.AddChild( oElement );
                    }
                }
            }
        }
    }

}

/// <summary>
/// Dialog for choosing which record list columns are shown; EndDialog returns 0 for Cancel, 1 for
/// Ok and 2 for RestoreDefault.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class DBRecordListColumnEditor : ResizableDialog
{
    #pragma warning disable 219

    protected DBRecordListColumnEditorListWin oListWin;
    protected Project oProject;
    /// <summary>
    /// When true, Ok skips the check that at least one column is shown.
    /// </summary>
    protected bool lHasMandatoryColumns;
    
    #pragma warning restore 219

    [ClipperCallingConvention(new string[] { })]
    public override void Cancel( params __Usual[] _args)
    {
        #pragma warning disable 219
        #pragma warning restore 219

        this.EndDialog( new __Usual[] { (__Usual)0});
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Ok( params __Usual[] _args)
    {
        #pragma warning disable 219
        DBRecordListColumn oColumn;
        #pragma warning restore 219
        
        // Scans the list window's items and stops at the first column with ShowCol set.
        if( this.lHasMandatoryColumns == false )
        {
            bool lAtLeastOneColumnShown;
            uint nIndexItems;
            uint nCountItems;
            __Array aItems;
            
            //check if at least one Column is checked
            lAtLeastOneColumnShown = false;
            aItems = this.oListWin.Items;
            nCountItems = ALen( aItems );
            for( nIndexItems = 1; nIndexItems <= nCountItems; nIndexItems++ )
            {
                oColumn = (DBRecordListColumn)__Usual.ToObject(aItems[(int)nIndexItems]);
                if( oColumn.ShowCol )
                {
                    lAtLeastOneColumnShown = true;
                    break;
                }
            }
            
            if( !lAtLeastOneColumnShown )
            {
                // The dialog stays open after this message, so the user can tick a column and
                // press Ok again.
                ErrorMsgBox( Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ERROR_MUST_CHOOSE_AT_LEAST_ONE_COLUMN"), this);
                return;
            }
        }

        this.EndDialog( new __Usual[] { (__Usual)1});
    }
    
    
    /// <summary>
    /// Resets every column in the list window to its default settings, then closes the dialog with
    /// result 2 so the caller can tell a reset from Ok.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void RestoreDefault( params __Usual[] _args)
    {
        #pragma warning disable 219
        #pragma warning restore 219
        
        DBRecordListColumn oColumn;
        __Array aItems;
        uint nIndexItems;
        uint nCountItems;
        
        aItems = this.oListWin.Items;
        nCountItems = ALen( aItems );
        for( nIndexItems = 1; nIndexItems <= nCountItems; nIndexItems++ )
        {
            oColumn = (DBRecordListColumn)__Usual.ToObject(aItems[(int)nIndexItems]);
            oColumn.RestoreDefaultSettings();
        }
        
        this.EndDialog( new __Usual[] { (__Usual)2});
    }

}
