/// <summary>
/// Shows DBRecord objects in a list view whose columns are described by four index-aligned arrays:
/// field specs, captions, widths and type codes, where entry n of each array describes column n.
/// BuildListView creates one column per caption plus a zero-width ITEM column, and
/// _BuildListViewItem fills one row per record by resolving each column through GetDBRecordVal and
/// formatting the result by its type code. Properties opens an edit dialog for a record, built
/// either from configured GUI elements or from the column arrays, and for existing records notifies
/// the owner and refreshes the row afterwards. Copy, CopyMultiple and Delete act on the current
/// selection, and lReadOnly blocks Delete and makes the array-based dialog read-only.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class DBRecordListWindow : DBRecordListWindowCommon
{

    /// <summary>
    /// Field spec per column: either a string naming an instance variable of the record, or an
    /// array {kind, a, b}. With kind 2, GetDBRecordVal reads variable a to reach a related record
    /// and then reads its field b; with kind 1 it calls method a with parameters b. For array
    /// specs, the column symbol is AsString(a) + AsString(b), so {2, "Customer", "Name"} gives the
    /// column symbol CustomerName.
    /// </summary>
    protected Vulcan.__Array aListViewColumFields;

    /// <summary>
    /// Column captions. Its length sets the column count in BuildListView, and the same captions
    /// serve as field labels in both property dialogs.
    /// </summary>
    protected Vulcan.__Array aListViewColumNames;

    /// <summary>
    /// Column widths, read at the same index as the captions in BuildListView, so this array needs
    /// at least as many entries as there are captions.
    /// </summary>
    protected Vulcan.__Array aListViewColumWidth;

    /// <summary>
    /// Optional type codes per column. "I", "N" and "Price" choose both the text formatting and the
    /// stored sort value, and those three plus "R" and "IP" set the column alignment. The array may
    /// be empty or shorter than the field list; a column without an entry is treated as untyped.
    /// </summary>
    protected Vulcan.__Array aListViewColumType;

    /// <summary>
    /// When true, Delete does nothing and the array-based properties dialog opens read-only; the
    /// GUI-element dialog uses lGUIElementsDialogAsReadOnly instead.
    /// </summary>
    protected bool lReadOnly;

    /// <summary>
    /// Edits oItem in a DynamicGUIDialog built from the captions, the type codes and the record's
    /// current field values. On result 1 it writes each returned value back into the field at the
    /// same index, saves the record once and returns it. Any other result returns null without
    /// writing anything back.
    /// </summary>
    public override Torvoza.Galtenix.Classes.DBRecord __PropertiesUsingArrays(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        Torvoza.Galtenix.Classes.DBRecord oResult;
        {
            ProjectLibrary.DynamicGUIDialog oDialog;
            Vulcan.__Array aValues = default, aTmp = default;
            uint nIndex = default;
            // The loop runs over the field list, while the caption and type arrays go to the
            // dialog as they are, so all three are expected to have matching lengths.
            uint nLen = VulcanRTFuncs.Functions.ALen(this.aListViewColumFields);
            aTmp =
            VulcanRTFuncs.Functions.ArrayCreate(nLen);
            // get values into an array
            for (nIndex = 1u; nIndex <= nLen; nIndex
             = nIndex + 1)
            {
                // Each field spec is cast to string here, and element nIndex-1 is used because the
                // loop counts from 1 and the array is indexed from 0.
                aTmp.__SetElement(
                VulcanRTFuncs.Functions.IVarGet(oItem, (string)VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1))),
                checked((int)nIndex) - 1);
            }
            ;
            // The default caption is stored in the field, so later calls reuse it instead of
            // looking it up again.
            if (VulcanRTFuncs.Functions.Empty(this.cDialogCaption))
            {
                this.cDialogCaption =
                Torvoza.Galtenix.Language.Language.GetLang("LANG_PROPERTIES");
            }
            oDialog =
            new ProjectLibrary.DynamicGUIDialog(this, (Vulcan.__Usual)1, this.cDialogCaption, this.aListViewColumNames, this.aListViewColumType, aTmp, (Vulcan.__Usual)true,
            this.aDialogElementWidths, this.aDialogCharacterWidths);
            if (this.lReadOnly)
            {
                oDialog.SetReadOnly(true);
            }
            oDialog.Show((Vulcan.__Usual)3);
            // Result 1 counts as confirmation. Values are read back in the same order in which
            // aTmp was filled.
            if (((Vulcan.VO.DialogWindow)oDialog).Result == (Vulcan.__Usual)1)
            {
                aValues =
                oDialog.Values;
                // save values from array
                for (nIndex = 1u; nIndex <= nLen; nIndex
                 = nIndex + 1)
                {
                    // All fields are written first and Save runs only once, after the loop has
                    // finished.
                    VulcanRTFuncs.Functions.IVarPut(oItem, (string)VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1)),
                    aValues.__GetElement(checked((int)nIndex) - 1));
                }
                ;
                oItem.Save();
                oResult =
                oItem;
            }
            else
            {
                oResult =
                null;
            }
        }

        return oResult;
    }

    /// <summary>
    /// Builds the dialog from aDialogGUIElements and binds element n to field spec n through
    /// oIVarGate. The element class picks the bound property: logical elements use CHECKED, numeric
    /// elements use VALUE and abstract text elements use TEXTVALUE. The loop length comes from the
    /// element array, so the caption and field arrays need at least as many entries. The method
    /// returns the dialog's DBRecord on result 1 and null otherwise.
    /// </summary>
    public override Torvoza.Galtenix.Classes.DBRecord __PropertiesUsingGUIElements(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        Torvoza.Galtenix.Classes.DBRecord oResult;
        {
            ProjectLibrary.DynamicDrawerDBRecordDialog oDialog;
            ProjectLibrary.DynamicGUIDrawer oDrawer;
            // A single gate holds every binding and is passed to the dialog together with the
            // record, so the dialog and the bindings work on the same state.
            ProjectLibrary.GUIElementDBItemContainer oIVarGate;
            uint nIndex, nLen;
            ProjectLibrary.GUIElement oGUIElement;
            Vulcan.__Symbol aBind = default;
            string cName = "";
            oDrawer =
            new ProjectLibrary.DynamicGUIDrawer();
            // Bind elements
            oIVarGate =
            new ProjectLibrary.GUIElementDBItemContainer();
            // build Dialog
            nLen =
            VulcanRTFuncs.Functions.ALen(this.aDialogGUIElements);
            for (nIndex = 1u; nIndex <= nLen; nIndex
             = nIndex + 1)
            {
                cName =
                (string)this.aListViewColumNames.__GetElement(checked((int)nIndex) - 1);
                oGUIElement =
                (ProjectLibrary.GUIElement)Vulcan.__Usual.ToObject(this.aDialogGUIElements.__GetElement(checked((int)nIndex) - 1));
                // currently abstracting ivarget
                if (VulcanRTFuncs.Functions.IsInstanceOf(oGUIElement, "GUIELEMENTLOGICAL"))
                {
                    aBind = new Vulcan.__Symbol("CHECKED");
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOf(oGUIElement, "GUIELEMENTNUMERIC"))
                {
                    aBind =
                    new Vulcan.__Symbol("VALUE");
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOf(oGUIElement, "GUIELEMENTABSTRACTTEXT"))
                {
                    aBind =
                    new Vulcan.__Symbol("TEXTVALUE");
                }
                else
                {
                    // An unrecognised element is still added to the drawer under its caption, but
                    // without a binding, so it shows no record data; continue skips the binding
                    // step below.
                    Library.Functions.DebugOutput((Vulcan.__Usual)("DBRecordListWindowCommon:__PropertiesUsingGUIElements() - uable to bind element: " +
                    VulcanRTFuncs.Functions.AsString(oGUIElement)));
                    oDrawer.Add(cName, oGUIElement);
                    continue;
                }
                // The same read-only flag selects bindOnlyRead rather than bind and is also passed
                // to the dialog constructor.
                if (this.lGUIElementsDialogAsReadOnly)
                {
                    oDrawer.Add(cName, oIVarGate.bindOnlyRead(oGUIElement,
                    aBind, VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1))));
                }
                else
                {
                    oDrawer.Add(cName, oIVarGate.bind(oGUIElement,
                    aBind, VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1))));
                }
                ;
            }
            ;
            oDialog =
            new ProjectLibrary.DynamicDrawerDBRecordDialog(Vulcan.__Usual.op_Implicit(this), oDrawer, oIVarGate, oItem, this.cDialogCaption, Vulcan.__Usual._NIL,
            this.lGUIElementsDialogAsReadOnly);
            oDialog.Show();
            if (oDialog.Result == (Vulcan.__Usual)1)
            {
                oResult =
                oDialog.DBRecord;
            }
            else
            {
                oResult =
                null;
            }
        }

        return oResult;
    }

    /// <summary>
    /// Caption array; DoExport2Excel reads it to get the column headers.
    /// </summary>
    public virtual Vulcan.__Array ListViewColumNames
    {
        get
        {
            Vulcan.__Array aResult;
            {
                aResult =
                this.aListViewColumNames;
            }

            return aResult;
        }

        set
        {
            this.aListViewColumNames =
            value;
        }
    }

    /// <summary>
    /// Fills one row for oItem. For each field column it derives the column symbol the same way
    /// BuildListView does, so SetText and SetValue target the matching column. It stores formatted
    /// text for display and a separate typed value, then sets the check state and the images, keeps
    /// the record itself under the first column's symbol and, where available, a description under
    /// ITEM.
    /// </summary>
    public override void _BuildListViewItem(Vulcan.VO.ListViewItem oLVI, Torvoza.Galtenix.Classes.DBRecord oItem, uint nRowNo)
    {
        {
            Vulcan.VO.ListViewColumn oCol;
            uint nLen = VulcanRTFuncs.Functions.ALen(this.aListViewColumFields);
            for (uint nIndex = 1u; nIndex <= nLen; nIndex
            = nIndex + 1)
            {
                Vulcan.__Usual aValue;
                // A field spec that is neither a string nor an array keeps this empty symbol.
                Vulcan.__Symbol aField =
                new Vulcan.__Symbol((string)null);
                string cTmp = "";
                if (VulcanRTFuncs.Functions.IsString(this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1)))
                {
                    aField =
                    VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1));
                }
                else if (VulcanRTFuncs.Functions.IsArray(this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1)))
                {
                    // Array spec: the second and third elements are concatenated, so {1, #Total,
                    // "X"} gives the symbol from "TotalX", which matches the name BuildListView
                    // gave the column.
                    aField =
                    VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { checked((int)nIndex) - 1, 1 })) +
                    VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { checked((int)nIndex) - 1, 2 })));
                }
                aValue =
                GetDBRecordVal(oItem, nIndex);
                // The type branch is taken only when the type array exists and has an entry for
                // this column. Dates get FormatDateString only inside this branch, for columns
                // whose type is not I, N or Price; untyped columns show dates through AsString.
                if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && VulcanRTFuncs.Functions.ALen(this.aListViewColumType) >= nIndex)
                {
                    if (this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"I")
                    {
                        cTmp =
                        Library.Functions.FormatIntegerString(aValue);
                    }
                    else if (this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"N")
                    {
                        cTmp =
                        Library.Functions.FormatNumberString(aValue);
                    }
                    else if (this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"Price")
                    {
                        cTmp =
                        Library.Functions.FormatPriceString(aValue);
                    }
                    else if (VulcanRTFuncs.Functions.IsDate(aValue))
                    {
                        cTmp =
                        Library.Functions.FormatDateString(aValue);
                    }
                    else
                    {
                        // CR LF pairs become ";" so that multi-line text fits in one cell, for
                        // example "a\r\nb" becomes "a;b".
                        cTmp =
                        VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AsString(aValue), (Vulcan.__Usual)"\r\n", (Vulcan.__Usual)";");
                    }
                    ;
                }
                else
                {
                    cTmp =
                    VulcanRTFuncs.Functions.StrTran(VulcanRTFuncs.Functions.AsString(aValue), (Vulcan.__Usual)"\r\n", (Vulcan.__Usual)";");
                }
                // Empty text is replaced by a single space, so SetText always receives a non-empty
                // string.
                if (VulcanRTFuncs.Functions.Empty(cTmp))
                {
                    cTmp =
                    " ";
                }
                oLVI.SetText(cTmp, aField);
                if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && !(VulcanRTFuncs.Functions.ALen(this.aListViewColumType) < nIndex) &&
                this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"I")
                {
                    oLVI.SetValue(Library.Functions.FromDBToInt(aValue), aField);
                }
                else if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && !(VulcanRTFuncs.Functions.ALen(this.aListViewColumType) < nIndex) &&
                    (this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"N" || this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) ==
                    (Vulcan.__Usual)"Price"))
                {
                    oLVI.SetValue(Library.Functions.FromDBToFloat(aValue), aField);
                }
                else
                {
                    oLVI.SetValue(aValue, aField);
                }
            }
            ;
            // When a check-box field is configured, the check state comes from that field if the
            // record exposes an access for it. If it does not, a message is printed and Checked is
            // left as it was. Without a configured field, the window's default value is used.
            if (!VulcanRTFuncs.Functions.Empty(this.cCheckBoxValueField))
            {
                if (VulcanRTFuncs.Functions.IsAccess(oItem, (string)VulcanRTFuncs.Functions.String2Symbol(this.cCheckBoxValueField)))
                {
                    oLVI.Checked =
                    VulcanRTFuncs.Functions.IVarGet(oItem, (string)VulcanRTFuncs.Functions.String2Symbol(this.cCheckBoxValueField));
                }
                else
                {
                    VulcanRTFuncs.Functions.QOut((Vulcan.__Usual)("No access " + VulcanRTFuncs.Functions.AsString(this.cCheckBoxValueField) + " in " +
                    VulcanRTFuncs.Functions.AsString(Vulcan.__Usual.op_Implicit(oItem))));
                }
            }
            else
            {
                oLVI.Checked =
                (Vulcan.__Usual)this.lDefaultCheckBoxValue;
            }
            oLVI.ImageIndex =
            (Vulcan.__Usual)this.GetImageIndex(oItem);
            oLVI.OverlayImageIndex =
            (Vulcan.__Usual)this.GetOverlayImageIndex(oItem);
            // The record object is stored as the value of column 1 under that column's NameSym, so
            // each row carries its own record.
            oCol =
            (Vulcan.VO.ListViewColumn)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)this.oListView).GetColumn((Vulcan.__Usual)1));
            oLVI.SetValue(Vulcan.__Usual.op_Implicit(oItem), oCol.NameSym);
            // The ITEM column gets a description only when this window has a GetListItemDesc
            // method, which is checked at runtime.
            if (VulcanRTFuncs.Functions.IsMethod(this, "GETLISTITEMDESC"))
            {
                oLVI.SetValue(this.GetListItemDesc(Vulcan.__Usual.op_Implicit(oItem), oItem.Name),
                new Vulcan.__Symbol("ITEM"));
            }
        }
        // BuildListviewItem
    }

    /// <summary>
    /// Adds one column per caption and then a zero-width ITEM column. nObjectCol becomes the column
    /// count after that, which is the position of ITEM; for example, three captions give four
    /// columns and nObjectCol 4.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void BuildListView(params Vulcan.__Usual[] a)
    {
        {
            Vulcan.VO.ListViewColumn oCol;
            uint nIndex, nLen = VulcanRTFuncs.Functions.ALen(this.aListViewColumNames);
            for (nIndex = 1u; nIndex <= nLen; nIndex
            = nIndex + 1)
            {
                oCol =
                new Vulcan.VO.ListViewColumn();
                // The column symbol is derived exactly as in _BuildListViewItem, and that match is
                // what lets row cells find their column.
                if (VulcanRTFuncs.Functions.IsString(this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1)))
                {
                    oCol.NameSym =
                    VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1));
                }
                else if (VulcanRTFuncs.Functions.IsArray(this.aListViewColumFields.__GetElement(checked((int)nIndex) - 1)))
                {
                    oCol.NameSym =
                    VulcanRTFuncs.Functions.String2Symbol(VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { checked((int)nIndex) - 1, 1 })) +
                    VulcanRTFuncs.Functions.AsString(this.aListViewColumFields.__GetElement(new int[] { checked((int)nIndex) - 1, 2 })));
                }
                oCol.Caption =
                this.aListViewColumNames.__GetElement(checked((int)nIndex) - 1);
                oCol.Width =
                this.aListViewColumWidth.__GetElement(checked((int)nIndex) - 1);
                // 'ighly general... primitive mapping from named type to alignment
                if (!VulcanRTFuncs.Functions.Empty(this.aListViewColumType) && VulcanRTFuncs.Functions.ALen(this.aListViewColumType) >= nIndex && (this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"N" ||
                this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"Price" || this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"R" ||
                this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"I" || this.aListViewColumType.__GetElement(checked((int)nIndex) - 1) == (Vulcan.__Usual)"IP"))
                {
                    oCol.Alignment =
                    (Vulcan.__Usual)1u;
                }
                // voListViewColumn:Alignment
                ((Vulcan.VO.ListView)this.oListView).AddColumn(oCol);
            }
            // This extra column has no caption and width 0. _BuildListViewItem writes the
            // description into it under the symbol ITEM.
            oCol =
            new Vulcan.VO.ListViewColumn();
            oCol.NameSym =
            new Vulcan.__Symbol("ITEM");
            oCol.Width =
            (Vulcan.__Usual)0;
            ((Vulcan.VO.ListView)this.oListView).AddColumn(oCol);
            this.nObjectCol =
            (int)((Vulcan.VO.ListView)this.oListView).ColumnCount;
        }
        // BuildListView
    }

    /// <summary>
    /// Duplicates each selected record: it copies the record, saves the copy and inserts it after
    /// the selection. No confirmation is asked for, and an empty selection does nothing.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Copy(params Vulcan.__Usual[] a)
    {
        {
            Vulcan.__Array aSelected =
            this.GetSelectedDBRecords();
            Torvoza.Galtenix.Classes.DBRecord oCopy, oItem;
            for (uint nIndex = 1u, nLen = VulcanRTFuncs.Functions.ALen(aSelected); nIndex <= nLen; nIndex
            = nIndex + 1)
            {
                oItem =
                (Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(checked((int)nIndex) - 1));
                oCopy =
                oItem.Copy();
                oCopy.Save();
                this.AddAfterSelected(oCopy);
            }
        }

        // Copy
    }

    /// <summary>
    /// Resolves column nColId, counted from 1, for oItem. It returns "" when the list view or the
    /// record is empty, when a kind 2 spec yields an empty related record, when an array spec has a
    /// kind other than 1 or 2, or when neither a readable field nor a callable method is found;
    /// that last case also writes a warning and the call stack to the debug output.
    /// </summary>
    public override Vulcan.__Usual GetDBRecordVal(Torvoza.Galtenix.Classes.DBRecord oItem, uint nColId)
    {
        Vulcan.__Usual uResult;
        {
            Vulcan.__Symbol aField = new Vulcan.__Symbol((string)null), aMethod = new Vulcan.__Symbol((string)null);
            Torvoza.Galtenix.Classes.DBRecord oObj = default;
            Vulcan.__Usual aParams = Vulcan.__Usual._NIL;
            if (VulcanRTFuncs.Functions.Empty(this.oListView) || VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                uResult =
                (Vulcan.__Usual)"";
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsString(this.aListViewColumFields.__GetElement(checked((int)nColId) - 1)))
                {
                    aField =
                    VulcanRTFuncs.Functions.String2Symbol((string)this.aListViewColumFields.__GetElement(checked((int)nColId) - 1));
                    oObj =
                    oItem;
                }
                else if (VulcanRTFuncs.Functions.IsArray(this.aListViewColumFields.__GetElement(checked((int)nColId) - 1)))
                {
                    Vulcan.__Array aTmp = (Vulcan.__Array)this.aListViewColumFields.__GetElement(checked((int)nColId) - 1);
                    // Kind 2: the second element names the variable on oItem that holds the
                    // related record, and the third names the field read from that record.
                    if (aTmp.__GetElement(0) == (Vulcan.__Usual)2)
                    {
                        oObj =
                        (Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oItem, (string)aTmp.__GetElement(1)));
                        aField =
                        VulcanRTFuncs.Functions.String2Symbol((string)aTmp.__GetElement(2));
                    }
                    else if (aTmp.__GetElement(0) == (Vulcan.__Usual)1)
                    {
                        oObj =
                        oItem;
                        aMethod =
                        (Vulcan.__Symbol)aTmp.__GetElement(1);
                        aParams =
                        aTmp.__GetElement(2);
                    }
                }
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oObj)))
                {
                    uResult =
                    (Vulcan.__Usual)"";
                }
                else
                {
                    // A field read is chosen only when aMethod is empty and either oObj exposes an
                    // access for aField or oItem has a NOIVARGET method. The NOIVARGET check is
                    // made on oItem, not on the related oObj.
                    if ((VulcanRTFuncs.Functions.IsAccess(oObj, (string)aField) || VulcanRTFuncs.Functions.IsMethod(oItem, "NOIVARGET")) && VulcanRTFuncs.Functions.Empty(aMethod))
                    {
                        uResult =
                        VulcanRTFuncs.Functions.IVarGet(oObj, (string)aField);
                    }
                    else if (VulcanRTFuncs.Functions.IsMethod(oObj, (string)aMethod))
                    {
                        uResult =
                        VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit(oObj), aMethod, aParams);
                    }
                    else
                    {
                        Library.Functions.DebugOutput((Vulcan.__Usual)("WARNING No access: '" + VulcanRTFuncs.Functions.AsString(aField) + "' or no method: '" +
                        VulcanRTFuncs.Functions.AsString(aMethod) + "' IN " + VulcanRTFuncs.Functions.AsString(Vulcan.__Usual.op_Implicit(oObj))));
                        Library.Functions.DebugCallStack();
                        uResult =
                        (Vulcan.__Usual)"";
                    }
                    ;
                }
                ;
            }

        }

        return uResult;
    }

    // GetDBRecordVal
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void CopyMultiple(params Vulcan.__Usual[] a)
    {
        {
            Vulcan.__Array aSelected;
            uint nIndex, nInx, nLen, nNum;
            Torvoza.Galtenix.Classes.DBRecord oItem;
            // Asks for a count n and then adds n copies for each selected record, saving each one
            // and inserting it after the selection. oItem is reassigned inside the inner loop, so
            // each copy is made from the previous copy rather than from the selected record. With
            // no selection, the method returns before the dialog opens.
            if ((nLen =
            VulcanRTFuncs.Functions.ALen((aSelected =
            this.GetSelectedDBRecords()))) == 0u)
            {
                return;
            }
            // A one-field dialog with the count caption, field type "S" and the default text "1".
            var oDlg =
            new ProjectLibrary._DialogWindow(this, (Vulcan.__Usual)1, Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_MULTIPLE"),
            new Vulcan.__Array(Torvoza.Galtenix.Language.Language.GetLang("LANG_COUNT")), new Vulcan.__Array("S"), new Vulcan.__Array("1"));
            ((Vulcan.VO.DialogWindow)oDlg).Show((Vulcan.__Usual)3);
            if (((Vulcan.VO.DialogWindow)oDlg).Result == (Vulcan.__Usual)1)
            {
                // The entered text is converted with Val; a count of 0 leaves the inner loop
                // empty, so no copies are made.
                nNum =
                (uint)VulcanRTFuncs.Functions.Val((string)oDlg.Values.__GetElement(0));
                // aArray[nIndex] is the actual dbrecordstructure
                for (nIndex = 1u; nIndex <= nLen; nIndex
                 = nIndex + 1)
                {
                    oItem =
                    (Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(checked((int)nIndex) - 1));
                    for (nInx = 1u; nInx <= nNum; nInx
                     = nInx + 1)
                    {
                        oItem =
                        oItem.Copy();
                        oItem.Save();
                        this.AddAfterSelected(oItem);
                    }
                    ;
                }
                ;
            }
        }

        // CopyMultiple
    }

    /// <summary>
    /// Deletes the selected records after a yes/no confirmation. It does nothing when the window is
    /// read-only or nothing is selected.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual unsafe void Delete(params Vulcan.__Usual[] a)
    {
        {
            uint nIndex, nLen;
            Vulcan.__Array aSelected;
            Torvoza.Galtenix.Classes.DBRecord oDB;
            string cMsg = "";
            if (this.lReadOnly)
            {
                return;
            }
            aSelected =
            this.GetSelectedDBRecords();
            if ((nLen =
            VulcanRTFuncs.Functions.ALen(aSelected)) == 0u)
            {
                return;
            }
            // A single record is named in the prompt when it has a name; otherwise a generic
            // message is used.
            if (nLen == 1u)
            {
                oDB =
                (Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(0));
                if (!VulcanRTFuncs.Functions.Empty(oDB.Name))
                {
                    cMsg =
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oDB.Name;
                }
                else
                {
                    cMsg =
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT");
                }
                if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), cMsg, this))
                {
                    this.Remove(oDB);
                }
            }
            else if (nLen > 1u)
            {
                if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"),
                Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this))
                {
                    // Used to disable painting the listwindow
                    this.Pointer =
                    (Vulcan.__Usual)new Vulcan.VO.Pointer((Vulcan.__Usual)5);
                    // LockWindowUpdate on the list view's handle suspends its painting while the
                    // records are removed, and the call with null further down releases the lock
                    // again. The pointer is switched before the lock and restored after it.
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(((Vulcan.VO.Control)this.oListView).Handle());
                    for (nIndex = 1u; nIndex <= nLen; nIndex
                     = nIndex + 1)
                    {
                        oDB =
                        (Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(aSelected.__GetElement(checked((int)nIndex) - 1));
                        this.Remove(oDB);
                    }
                    ;
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
                    this.Pointer =
                    (Vulcan.__Usual)new Vulcan.VO.Pointer((Vulcan.__Usual)6);
                }
            }
        }

        // Delete
    }

    public virtual Vulcan.__Array ListViewColumFields
    {
        set
        {
            this.aListViewColumFields =
            value;
        }
    }

    public virtual Vulcan.__Array ListViewColumType
    {
        get
        {
            Vulcan.__Array aResult;
            {
                aResult =
                this.aListViewColumType;
            }

            return aResult;
        }

        set
        {
            this.aListViewColumType =
            value;
        }
    }

    public virtual Vulcan.__Array ListViewColumWidth
    {
        set
        {
            this.aListViewColumWidth =
            value;
        }
    }

    /// <summary>
    /// A double-click opens the selected record with DoOpen when there is one; the return value is
    /// always NIL.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual uResult;
        Torvoza.Galtenix.Classes.DBRecord oDB = this.GetSelectedDBRecord();
        if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oDB)))
        {
            this.DoOpen(oDB);
        }
        uResult =
        Vulcan.__Usual._NIL;
        return uResult;
    }

    /// <summary>
    /// Copies up to two arguments, control and key code, with missing ones left NIL, and always
    /// forwards them to the base handler first. Key code 46, the Win32 Delete key, then triggers
    /// Delete, which still respects lReadOnly and asks for confirmation.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oControl", "wKeyCode" })]
    public override Vulcan.__Usual OnKey(params Vulcan.__Usual[] a)
    {
        {
            Vulcan.__Usual param1 = Vulcan.__Usual._NIL, param2 = Vulcan.__Usual._NIL;
            if (a != null && a.Length > 0)
            {
                param1 = a[0];
                if (a.Length > 1)
                {
                    param2 = a[1];
                }
            }
            base.OnKey(new Vulcan.__Usual[]{param1, param2});
            if (param2 == (Vulcan.__Usual)46u)
            {
                this.Delete();
            }
        }

        Vulcan.__Usual uResult = Vulcan.__Usual._NIL;
        return uResult;
    }

    /// <summary>
    /// Edits oItem, or the selected record when oItem is empty, and returns the edited record. It
    /// returns null when there is no record or the dialog was cancelled. The GUI-element dialog is
    /// used whenever aDialogGUIElements is non-empty; otherwise the array dialog is used.
    /// </summary>
    public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        Torvoza.Galtenix.Classes.DBRecord oResult = null;
        {
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                oItem =
                this.GetSelectedDBRecord();
            }
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                // IsNew is read before the dialog runs, so the decision below reflects the
                // record's state before it was edited and saved.
                bool lNewItem = oItem.IsNew;
                if (!VulcanRTFuncs.Functions.Empty(this.aDialogGUIElements))
                {
                    oItem =
                    this.__PropertiesUsingGUIElements(oItem);
                }
                else
                {
                    oItem =
                    this.__PropertiesUsingArrays(oItem);
                }
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
                {
                    // Only existing records notify an owner that has a NOTIFY method and refresh
                    // their row with #UPDATE; new records are only returned.
                    if (!lNewItem)
                    {
                        if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY"))
                        {
                            VulcanRTFuncs.Functions.Send(this.Owner, new Vulcan.__Symbol("NOTIFY"), new Vulcan.__Symbol("UPDATE"), oItem);
                        }
                        this._UpdateItem(oItem, new Vulcan.__Symbol("UPDATE"));
                    }
                    oResult =
                    oItem;
                }
            }
        }

        return oResult;
    }

    /// <summary>
    /// Read-only flag; see lReadOnly for its effects.
    /// </summary>
    public override bool ReadOnly
    {
        get
        {
            bool lResult;
            {
                lResult =
                this.lReadOnly;
            }

            return lResult;
        }

        set
        {
            this.lReadOnly =
            value;
        }
    }

    /// <summary>
    /// Writes a header (the list header, or the window caption when that is empty), the generated
    /// info and then the list rows with the column captions and types. It returns true on success.
    /// An ExcelWrapperException shows an error box and returns false; other exceptions are not
    /// caught here.
    /// </summary>
    public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
    {
        try
        {
            oWriter.AppendHeader((string)(!VulcanRTFuncs.Functions.Empty(this.cListHeader) ? (Vulcan.__Usual)this.cListHeader : this.Caption), nHeaderStyle);
            oWriter.FillGeneratedInfo();
            oWriter.WriteListWindow(this, this.ListViewColumNames, this.ListViewColumType);
        }
        catch (Torvoza.Galtenix.Library.ExcelWrapperException e)
        {
            ((Vulcan.VO.TextBox)new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, e.Message)).Show();
            return false;
        }

        return true;
    }

}
