/*
 * Shows the files attached to a database item in a list view and lets the user open, save, upload,
 * inspect and delete them through a context menu, double click and drag and drop. Load and
 * LoadFromItem store the item in oItem and call RefreshListView, which fills aItems from
 * oItem.GetFiles before the base class draws the list. Selection changes and menu initialisation
 * both run MenuDisableEnable, which sets the menu items from the selection, lReadOnly and
 * sDefaultAction. Uploads go through New, whether they start from a drop or from an open dialog.
 * Save As goes through _DoSaveAs with the selected records, and after DisableFileService has run,
 * lFileServiceDisabled makes later loads return without refreshing.
 */
using Codeblocks;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using System.IO;


/// <summary>
/// Used internally for file service
/// </summary>
public class FileRecordListWindow : DBRecordListWindow {

    /// <summary>
    /// Context menu command ids that MenuDisableEnable enables and disables; IDM_FILE_OPEN and
    /// IDM_FILE_SAVEAS can also become the menu default, depending on sDefaultAction.
    /// </summary>
    private const int IDM_FILE_OPEN = 1273;
    private const int IDM_FILE_SAVEAS = 1274;
    private const int IDM_FILE_RENAME = 1276;
    private const int IDM_FILE_PROPERTIES = 1277;
    private const int IDM_FILE_NEW = 1279;

    /// <summary>
    /// Item whose files are listed. LoadFromItem compares it by reference to skip reloading the
    /// same item, and New uses it to save the owner and create new file records.
    /// </summary>
    protected DBItem oItem = null;
    /// <summary>
    /// Doc types that already have an image, in the same order their icons were appended to both
    /// image lists; GetImageIndex turns a doc type's 1-based position here into its image index.
    /// </summary>
    protected __Array aFileExtMap = null;
    /// <summary>
    /// Set through the DefaultAction setter. DoOpen and MenuDisableEnable compare it with the
    /// symbols DOOPEN, PROPERTIES and SAVEAS, and any other value makes a double click do nothing.
    /// </summary>
    protected __Symbol sDefaultAction;
    /// <summary>
    /// Set by DisableFileService; while it is true, LoadFromItem returns true at once and leaves
    /// the list unchanged.
    /// </summary>
    protected bool lFileServiceDisabled = false;

    /// <summary>
    /// Save one or more files to FS(to a file if only one is supplied or to a folder if more than one is supplied
    /// </summary>
    /// <param name="aFiles"></param>
    public virtual void _DoSaveAs(__Array aFiles) {

        StandardFolderDialog dlgFolder;
        SaveAsDialog dlgSaveAs;

        string sFolder = "";
        string sSaveAs = "";

        uint nFiles = Functions.ALen(aFiles);

        // With no selection, no dialog is shown.
        if (nFiles == 0) {
            
        } else if (nFiles == 1) {

            // With one file the user picks a target file name, prefilled with the record's Name,
            // and an empty name leaves the file unsaved.
            FileRecord oItem = (FileRecord) __Usual.ToObject(aFiles.__GetElement(0));

            dlgSaveAs = new SaveAsDialog(__Usual.op_Implicit((object) this), (__Usual) oItem.Name);
            dlgSaveAs.Show();

            sSaveAs = (string) dlgSaveAs.FileName;

            if (!Functions.Empty((__Usual) sSaveAs)) {
                oItem.SaveAS(sSaveAs);
            }

        } else if (nFiles > 1) {

            // With several files only a folder is asked for, and each record is handed that folder
            // through SaveToFolder.
            dlgFolder = new StandardFolderDialog(__Usual.op_Implicit((object) this), (__Usual) Language.GetLang("LANG_CHOOSE_FOLDER"));
            dlgFolder.Show();

            sFolder = (string) dlgFolder.FolderName;

            if (!Functions.Empty((__Usual) sFolder)) {

                // u runs from 1 to nFiles while __GetElement is 0-based, hence the u - 1.
                for (uint u = 1; u <= nFiles; u++) {
                    FileRecord oItem = (FileRecord) __Usual.ToObject(aFiles.__GetElement((int) u - 1));
                    oItem.SaveToFolder(sFolder);
                }
            }
        }

    }


    /// <summary>
    /// Handles the double click on a file in the file service
    /// </summary>
    /// <param name="oItem"></param>
    public override void DoOpen(DBRecord oItem) {

        // A null record does nothing.
        if (Functions.Empty(__Usual.op_Implicit((object) oItem))) {
            return;
        }

        // A double click runs the action chosen through DefaultAction; SAVEAS ignores oItem and
        // saves the current selection instead.
        if (sDefaultAction==new __Symbol( "DOOPEN")) {
            OpenFile(oItem);
        } else if(sDefaultAction==new __Symbol( "PROPERTIES")) {
            Properties(oItem);
        } else if(sDefaultAction==new __Symbol( "SAVEAS")) {
            SaveAs();
        }

    }


    /// <summary>
    /// Gets the overlay image index
    /// </summary>
    /// <param name="oItem"></param>
    /// <returns></returns>
    public override int GetOverlayImageIndex(DBRecord oItem) {

        int nIndex;

        // Only FileRecord items carry an overlay icon, and every other record gets 0.
        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oItem),"FILERECORD")) {
            FileRecord oFile = (FileRecord)oItem;

            nIndex = oFile.OverlayIconIndex;

        } else {
            nIndex=0;
        }

        return nIndex;

    }

    /// <summary>
    /// Write-only. The value takes effect at the next double click and at the next
    /// MenuDisableEnable call, which also sets the menu default from it.
    /// </summary>
    public virtual __Symbol DefaultAction {
        set {
            sDefaultAction = value;
        }
    }


    /// <summary>
    /// Disables the file service list box and displays a message that this window has been deactivated
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DisableFileService(params __Usual[] uParams) {
        // Replaces pane 1 of this window with a dialog that holds one text control showing the
        // disabled message.
        DialogWindow oWin = new DialogWindow(__Usual.op_Implicit((object) this), (__Usual) "IDD_DEFDLG", (__Usual) false);
        this.SetPaneClient(__Usual.op_Implicit((object) oWin), (__Usual) 1);

        __Usual uWidth = Functions.IVarGet((object) __Usual.ToObject(oWin.CanvasArea), "Width");
        // The height comes from this window's canvas minus 20, while the width comes from the new
        // dialog's canvas.
        __Usual uHeight = Functions.IVarGet((object) __Usual.ToObject(this.CanvasArea), "Height") - (__Usual) 20;
        FixedText oCtrl = new FixedText(__Usual.op_Implicit((object) oWin), (__Usual) (-1), __Usual.op_Implicit((object) new Vulcan.VO.Point((__Usual) 0, (__Usual) 0)), __Usual.op_Implicit((object) new Vulcan.VO.Dimension(uWidth, uHeight)));
        oCtrl.SetDrawStyle( (__Usual) 4u, (__Usual) true );
        oCtrl.SetDrawStyle( (__Usual) 1u, (__Usual) true );

        oCtrl.OwnerAlignment = (__Usual) 1408u;
        oCtrl.TextValue  = (__Usual) Language.GetLang("LANG_FILESERVICE_DISABLED");

        oCtrl.Show();

        // From this point LoadFromItem returns without loading, so the list is not refilled.
        lFileServiceDisabled = true;


    }


    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DrawControls(params __Usual[] uParams) {

    }

    /// <summary>
    /// Uploads the files dropped on the window
    /// </summary>
    /// <returns></returns>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oDragEvent" })]
    public override __Usual Drop(params __Usual[] uParams) {
        __Usual oDragEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0) {
            oDragEvent = uParams[0];
        }

		int l;
		__Array aFiles = new __Array(new __Usual[0]);
		
		if (Functions.Empty(oDragEvent)) {
		    return __Usual._NIL;
        }
        // A FileCount of 0 ends without uploading; otherwise each file name is fetched by its
        // 1-based position and collected into aFiles.
        l = (int) Functions.IVarGet((object) __Usual.ToObject(oDragEvent), "FileCount");
        if (l == 0) {
            return __Usual._NIL;
	    }
		
		for (int i = 1; i <= l; i++) {
		    Functions.AAdd(aFiles, Functions.__InternalSend(oDragEvent, "FileName", new __Usual[] { (__Usual) i }));
	    }
		// Because a non-empty array is passed, New skips its open dialog and uploads these paths
		// directly.
		New((__Usual) aFiles);
		

        return __Usual._NIL;


    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewSelectionChanged(params __Usual[] uParams) {
        __Usual oEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0) {
            oEvent = uParams[0];
        }

		// The base class handles the event first, then the menu items are brought in line with the
		// new selection.
		base.ListViewSelectionChanged(oEvent);
		MenuDisableEnable();
		return __Usual._NIL;



    }

    public override int GetImageIndex(DBRecord oItem) {

        // Offset for FileRecord images: a doc type at position i in aFileExtMap uses image X + i,
        // so the first doc type gets image 4.
        const int X = 3;
        int nIndex;

        if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oItem),"FILEFOLDERLEVELITEM")) {
            nIndex=1;
        } else if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) oItem),"FILERECORD")) {
            FileRecord oFile = (FileRecord)oItem;

            // AScanExact returns the doc type's 1-based position, or 0 when it has not been seen
            // yet.
            int i = (int) Functions.AScanExact((__Usual) aFileExtMap, (__Usual) (oFile.DocType));

            // The first time a doc type appears, its small and large icons are appended to the two
            // image lists and the type is appended to aFileExtMap, keeping all three in the same
            // order. For example, with two types known a third gets ALen 3 and index 3 + 3 = 6,
            // and later records of that type find i = 3 and also get 6.
            if (i==0) {
                // add image to images list
                Functions.__InternalSend(oListView.SmallImageList, "add", new __Usual[] { __Usual.op_Implicit((object) oFile.SmallIcon) });
                Functions.__InternalSend(oListView.LargeImageList, "add", new __Usual[] { __Usual.op_Implicit((object) oFile.LargeIcon) });

                Functions.AAdd(aFileExtMap,(__Usual)oFile.DocType);
                nIndex = X + (int) Functions.ALen(aFileExtMap);
            } else {
                nIndex = X + i;
            }

        } else {
            nIndex=0; // no image
        }

        return nIndex;

    }

    public virtual void PropertiesMenuCommand() {

        // Passing null makes Properties fall back to the selected record.
        Properties(null);

    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void MenuDisableEnable(params __Usual[] uParams)
    {

        if (Functions.Empty(__Usual.op_Implicit((object) oListView))) {
            return;
        }

        // Without a list view or a context menu there is nothing to update.
        _Menu oMenu = (_Menu) __Usual.ToObject(oListView.ContextMenu);

        if (Functions.Empty(__Usual.op_Implicit((object) oMenu))) {
            return;
        }

        // When exactly one FileRecord is selected, open, save as and properties are enabled, and
        // rename is enabled only when neither the window nor the file is read-only. Any other
        // selection disables all four here.
        if (this.SelectedCount==1 && Functions.IsInstanceOfUsual(__Usual.op_Implicit((object) GetSelectedDBRecord()),"FILERECORD")) {
            FileRecord oItem = (FileRecord)GetSelectedDBRecord();

            if(!lReadOnly && !oItem.ReadOnly) {
                oMenu.EnableItem( (__Usual) IDM_FILE_RENAME );
            } else {
                oMenu.DisableItem( (__Usual) IDM_FILE_RENAME );
            }
            oMenu.EnableItem( (__Usual) IDM_FILE_OPEN );
            oMenu.EnableItem( (__Usual) IDM_FILE_SAVEAS );
            oMenu.EnableItem( (__Usual) IDM_FILE_PROPERTIES );
        } else {
            oMenu.DisableItem( (__Usual) IDM_FILE_OPEN );
            oMenu.DisableItem( (__Usual) IDM_FILE_SAVEAS );
            oMenu.DisableItem( (__Usual) IDM_FILE_PROPERTIES );
            oMenu.DisableItem( (__Usual) IDM_FILE_RENAME );
        }


        // When several records are selected, save as is enabled again. Rename is enabled only when
        // the window is writable and no selected FileRecord is read-only; selected records that
        // are not FileRecords do not block it.
        if (this.SelectedCount>1) {
            oMenu.EnableItem( (__Usual) IDM_FILE_SAVEAS );

            bool lMenu = true;

            __Array aFiles = GetSelectedDBRecords();

            // check if there are files in the selection which are not read only
            for (int i = 1; i <= (int) Functions.ALen(aFiles); i++) {
                if (Functions.IsInstanceOfUsual(aFiles.__GetElement(i - 1),"FILERECORD")) {
                    FileRecord oItem = (FileRecord) __Usual.ToObject(aFiles.__GetElement(i - 1));

                    if (oItem.ReadOnly) {
                        lMenu = false;
                    }

                }
            }

            if (!lReadOnly && lMenu) {
                oMenu.EnableItem( (__Usual) IDM_FILE_RENAME );
            } else {
                oMenu.DisableItem( (__Usual) IDM_FILE_RENAME );
            }

        }


        // The new command depends only on the window's read-only state, whatever is selected.
        if (!lReadOnly) {
            oMenu.EnableItem( (__Usual) IDM_FILE_NEW );
        } else {
            oMenu.DisableItem( (__Usual) IDM_FILE_NEW );
        }

        // Marks the double click action as the menu default; PROPERTIES sets no default here.
        if (sDefaultAction==new __Symbol( "DOOPEN")) {
            oMenu.SetDefault( (uint) IDM_FILE_OPEN );
        } else if (sDefaultAction==new __Symbol( "SAVEAS")) {
            oMenu.SetDefault( (uint) IDM_FILE_SAVEAS );
        }
    }


    /// <summary>
    /// Delegates to LoadFromItem and returns its result.
    /// </summary>
    public override bool Load(DBItem oItem, bool lForceReload) {

        bool lLoaded = this.LoadFromItem(oItem, lForceReload);

        return lLoaded;

    }


    public override bool LoadFromItem(DBItem oItem, bool lForceReload) {

        // Returns true without refreshing when the same item is already loaded and no reload is
        // forced, or when the file service is disabled.
        if(!Functions.Empty(__Usual.op_Implicit((object) this.oItem)) && ((object)this.oItem==(object)oItem && !lForceReload) || lFileServiceDisabled==true) {
            return true;
        }

        // The item must be stored before RefreshListView runs, because RefreshListView reads oItem
        // to fetch the files.
        this.oItem = oItem;

        this.RefreshListView();
        MenuDisableEnable();

        return true;


    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] uParams) {

        __Array aRecords = GetSelectedDBRecords();

        // If the codeblock matches any selected record, the user is told about missing rights and
        // nothing is deleted; otherwise the base class deletes the selection.
        if (Functions.AScan((__Usual) aRecords, (__Usual) (Codeblock) new bf())!=0) {

            Library.Functions.InformationBox(Language.GetLang("LANG_DELETE"), Language.GetLang("LANG_MIDAFEN_ERROR_DELETE_FILE_NO_RIGHTS"), (Window) oProject.ShellWindow);

            return;
        }

        base.Delete();

    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
    public override __Usual MenuInit(params __Usual[] uParams) {
        __Usual oMenuInitEvent = default(__Usual);
        if (uParams != null && uParams.Length > 0) {
            oMenuInitEvent = uParams[0];
        }

		base.MenuInit(oMenuInitEvent);
		// Only menus of class FILERECORDLISTWINDOWMENU trigger the enable and disable pass.
		if (Functions.IsInstanceOfUsual(Functions.IVarGet((object) __Usual.ToObject(oMenuInitEvent), "Menu"), "FILERECORDLISTWINDOWMENU")) {
		    MenuDisableEnable();
	    }
		return __Usual._NIL;


    }

    /// <summary>
    /// The file record's properties
    /// </summary>
    /// <returns></returns>
    public override DBRecord Properties(DBRecord oItem) {

        FileRecord oRecord;

        // A null argument falls back to the selected record; if nothing is selected either, no
        // dialog opens and null is returned.
        if (Functions.Empty(__Usual.op_Implicit((object) oItem))) {
            oRecord = (FileRecord)this.GetSelectedDBRecord();
        } else {
            oRecord = (FileRecord)oItem;
        }

        if (Functions.Empty(__Usual.op_Implicit((object) oRecord))) {
            return null;
        }

        // The dialog is read-only when the window is read-only or when the record is.
        DynamicDrawerDBRecordDialog oDialog = new FilePropertiesDialog(__Usual.op_Implicit((object) this), __Usual.op_Implicit((object) oProject), __Usual.op_Implicit((object) oRecord), !lReadOnly ? (__Usual) oRecord.ReadOnly : (__Usual) true);
        oDialog.Show();

        // A result of 1 updates the list entry and returns the record; any other result returns
        // null.
        if (oDialog.Result==(__Usual) 1) {
            this._UpdateItem(oRecord, new __Symbol("UPDATE"));

            return oRecord;
        }

        return null;


    }


    public virtual void New(__Usual uFileName) {

        // This object is handed to the codeblock built for each AScan below, so cFileName is set
        // to the current path before every scan.
        var oThread = new cp();

        oThread.cFileName = "";

        // Without a name the user picks files in an open dialog, and its FileName is then handled
        // as either a string or an array.
        if (Functions.Empty(uFileName)) {
            OpenDialog dlgOpen = new OpenDialog(__Usual.op_Implicit((object) this), (__Usual) "");
            dlgOpen.SetStyle((__Usual) 512u, (__Usual) true);
            dlgOpen.SetStyle((__Usual) 16u, (__Usual) false);
            dlgOpen.SetStyle((__Usual) 8388608u, (__Usual) true);
            dlgOpen.Show((__Usual) 3);
            uFileName = dlgOpen.FileName;
        }

        if (Functions.Empty(uFileName)) {
            return;
        }

        __Array aNames;

        // A single string is wrapped in a one-element array so both forms share the loop; any
        // other type is logged and nothing is uploaded.
        if (Functions.IsArray(uFileName)) {
            aNames = (__Array)uFileName;
        } else if (Functions.IsString(uFileName)) {
            aNames = new __Array(new __Usual[] { uFileName });
        } else {
            Library.Functions.DebugOutput((__Usual) "ERROR: unknown type to upload", uFileName);
            return;
        }

        uint n = Functions.ALen(aNames);

        for (uint i = 1; i <= n; i++) { // for each...

            oThread.cFileName = (string) aNames.__GetElement((int) i - 1);

            // A non-zero uRetVal is the 1-based position in aItems of the matching record.
            uint uRetVal = Functions.AScan((__Usual) aItems, (__Usual) (Codeblock) new bg(oThread));


            FileRecord oRecord;

            // A match asks before overwriting, and answering no skips only this file while the
            // loop goes on.
            if (uRetVal!=0) { // existing item found

                if (!Library.Functions.YesNoBox(Language.GetLang("LANG_FILE_EXISTS"), Library.Functions.StringMerge(Language.GetLang("LANG_OVERWRITE_FILE"), (__Usual) System.IO.Path.GetFileName(oThread.cFileName)), (Window) this)) {
                    continue;
                }

                oRecord = (FileRecord) __Usual.ToObject(aItems.__GetElement((int) uRetVal - 1));
                oRecord.ReplaceFile(oThread.cFileName);

            } else { // no existing item found

                // An unsaved owning item is saved before NewFile is asked for a record.
                if (this.oItem.IsNew) {
                    this.oItem.Save();
                }

                oRecord = oItem.NewFile();

                if (!Functions.Empty(__Usual.op_Implicit((object) oRecord))) {

                    // The record joins the list only after UploadFile reports success.
                    if (oRecord.UploadFile(oThread.cFileName)) {
                        if (uRetVal == 0) {
                            this.Add(oRecord);
                        }
                    }
                } else {
                    Library.Functions.DebugOutput((__Usual)"ERROR: oItem:NewFile() returned a null object - this method must be overwritten in order to not do this.", __Usual.op_Implicit((object) oItem));
                }
            }
        }

    }

    public override void OpenFile([Vulcan.Internal.DefaultParameterValue(null, 0)] DBRecord oItem) {

        FileRecord oRecord;

        if (Functions.Empty(__Usual.op_Implicit((object) oItem))) {
            oRecord = (FileRecord)this.GetSelectedDBRecord();
        } else {
            oRecord = (FileRecord)oItem;
        }

        // Save As is offered only when OpenFile returns false and FileOperationFailed is not set.
        if (!Functions.Empty(__Usual.op_Implicit((object) oRecord)) &&	!oRecord.OpenFile() && !oRecord.FileOperationFailed) {
            SaveAs();
        }
    }


    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void RefreshListView(params __Usual[] uParams)
    {
        // The pointer is switched to one style while the files are fetched and the list is
        // redrawn, then switched to another.
        this.Pointer = __Usual.op_Implicit((object) new Vulcan.VO.Pointer((__Usual) 5));

        // Without an item the list is emptied rather than fetched.
        if (Functions.Empty(__Usual.op_Implicit((object) oItem))) {
            aItems = new __Array(new __Usual[0]);

        } else {
            aItems = oItem.GetFiles();
        }

        base.RefreshListView();

        this.Pointer = __Usual.op_Implicit((object) new Vulcan.VO.Pointer((__Usual) 6));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Rename(params __Usual[] uParams) {

    }


    public virtual bool Save() {

        bool lSaved = true;
        return lSaved;

    }


    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void SaveAs(params __Usual[] uParams) {

        // Saves every selected record: one through a file dialog, several into a chosen folder.
        _DoSaveAs(this.GetSelectedDBRecords());

    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="lReadOnly"></param>
    public virtual void SetReadOnly(bool lReadOnly) {

        // When the preference value is empty the call returns at once, leaving lReadOnly and drag
        // and drop as they were.
        if (Functions.Empty((__Usual) oProject.AppData.GetPreferenceValue("file-service-url2"))) {
            return;
        }

        this.lReadOnly = lReadOnly;

        // Drag and drop is turned on only while the window is writable, since drops upload through
        // New.
        if (lReadOnly) {
            this.EnableDragDropClient((__Usual) false);
        } else {
            this.EnableDragDropClient((__Usual) true);
        }

    }


}
