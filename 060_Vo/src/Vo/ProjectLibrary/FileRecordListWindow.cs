namespace Vo.ProjectLibrary
{
    using Infrastructure.Preferences;
    using Torvoza.Galtenix.Classes;
    using Vulcan;
    using Vulcan.Internal;
    using RTFuncs = VulcanRTFuncs.Functions;
    using LibraryFunctions = global::Library.Functions;

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class FileRecordListWindow : DBRecordListWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject): the files' name, description, type, size and last change, opened on a
        /// double click (DoOpen); each new document type's icons go into the image lists after the folder, document
        /// and lock images (GetImageIndex).
        /// </summary>
        public FileRecordListWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // Starts empty and grows in GetImageIndex, once for each distinct DocType seen; a
            // type's position in this array fixes its image slot in both image lists.
            aFileExtMap = new __Array(new __Usual[0]);
            // DoOpen and MenuDisableEnable compare this symbol with DOOPEN, PROPERTIES and SAVEAS,
            // so a double click opens the file unless the DefaultAction setter changes it.
            sDefaultAction = new __Symbol("DOOPEN");
            Vulcan.VO.ImageList oSmall = new Vulcan.VO.ImageList((__Usual)3, (__Usual)new Vulcan.VO.Dimension((__Usual)16, (__Usual)16), __Usual._NIL, (__Usual)33);
            Vulcan.VO.ImageList oLarge = new Vulcan.VO.ImageList((__Usual)3, (__Usual)new Vulcan.VO.Dimension((__Usual)32, (__Usual)32), __Usual._NIL, (__Usual)33);
            // The order folder, document, lock sets the first three image slots. GetImageIndex
            // adds its offset of 3 to skip past them, so changing this list or its order means
            // changing that offset too.
            foreach (Vulcan.VO.ResourceID oRes in new Vulcan.VO.ResourceID[] { new Resource_IDT_FOLDER(), new Resource_IDT_DOCUMENT(), new Resource_IDT_LOCK_OVERLAY() })
            {
                oSmall.Add((__Usual)new Vulcan.VO.Icon((__Usual)oRes, __Usual._NIL, (__Usual)16, (__Usual)16));
                oLarge.Add((__Usual)new Vulcan.VO.Icon((__Usual)oRes, __Usual._NIL, (__Usual)32, (__Usual)32));
            }
            ((Vulcan.VO.ListView)oListView).SmallImageList = (__Usual)oSmall;
            ((Vulcan.VO.ListView)oListView).LargeImageList = (__Usual)oLarge;
            // These three arrays run in parallel: entry n of each gives one column's record
            // property, its translated heading and its width.
            aListViewColumFields = new __Array(new __Usual[] { "Name", "Description", "TypeName", "SizeAsText", "Updated", "UpdatedBy" });
            aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_DESCRIPTION"), Languages.Language.GetLang("LANG_TYPE"),
                Languages.Language.GetLang("LANG_SIZE"), Languages.Language.GetLang("LANG_UPDATED"), Languages.Language.GetLang("LANG_UPDATED_BY") });
            aListViewColumWidth = new __Array(new __Usual[] { 30, 30, 15, 10, 15, 15 });
            // Runs only after the column arrays and image lists are set, because the list view is
            // built from them.
            BuildListView();
        }

        /// <summary>
        /// Win32 OPENFILENAME style flags for the open dialog in New: a help button, selecting
        /// several files, and a resizable dialog.
        /// </summary>
        private const uint OFN_SHOWHELP = 0x10u;
        private const uint OFN_ALLOWMULTISELECT = 0x200u;
        private const uint OFN_ENABLESIZING = 0x800000u;

        /// <summary>
        /// Command IDs of the context menu items that MenuDisableEnable enables, disables or makes
        /// the default.
        /// </summary>
        private const int MNU_ITEM_FILERECORDLISTWINDOWMENU_OPENFILE = 1273;
        private const int MNU_ITEM_FILERECORDLISTWINDOWMENU_SAVEAS = 1274;
        private const int MNU_ITEM_FILERECORDLISTWINDOW_DELETE = 1276;
        private const int MNU_ITEM_FILERECORDLISTWINDOWMENU_PROPERTIES = 1277;
        private const int MNU_ITEM_FILERECORDLISTWINDOWMENU_NEWFILE = 1279;

        /// <summary>
        /// Item whose files are listed. RefreshListView reads its files, and New saves it first if
        /// it is still new, then creates file records through it.
        /// </summary>
        protected DBItem oItem;

        protected __Array aFileExtMap;

        protected __Symbol sDefaultAction;

        /// <summary>
        /// Set by DisableFileService. Once true, LoadFromItem returns without changing oItem or
        /// refreshing the list.
        /// </summary>
        protected bool lFileServiceDisabled;

        /// <summary>
        /// With no files nothing happens. One file gets a Save As dialog pre-filled with its name.
        /// Two or more get a folder picker, and every file is saved into the chosen folder under
        /// its own name.
        /// </summary>
        public virtual void _DoSaveAs(__Array aFiles)
        {
            Vulcan.VO.StandardFolderDialog oDialog;
            Vulcan.VO.SaveAsDialog oDialog2;
            string cFolder = "";
            string cAttachmentPath = "";

            uint i;
            uint iFiles = RTFuncs.ALen(aFiles);
            FileRecord oFile;
            if (iFiles == 0)
            {
            }
            else if (iFiles == 1)
            {
                oFile = (FileRecord)__Usual.ToObject(aFiles.__GetElement(0));
                oDialog2 = new Vulcan.VO.SaveAsDialog(new __Usual((object)this), (__Usual)oFile.Name);
                oDialog2.Show();
                cAttachmentPath = (string)oDialog2.FileName;
                // An empty name from the dialog means nothing is saved.
                if (!RTFuncs.Empty((__Usual)cAttachmentPath))
                {
                    oFile.SaveAS(cAttachmentPath);
                }
            }
            else if (iFiles > 1)
            {
                oDialog = new Vulcan.VO.StandardFolderDialog(new __Usual((object)this), (__Usual)Languages.Language.GetLang("LANG_CHOOSE_FOLDER"));
                oDialog.Show();
                cFolder = (string)oDialog.FolderName;
                // An empty folder name skips saving for all files.
                if (!RTFuncs.Empty((__Usual)cFolder))
                {
                    for (i = 1; i <= iFiles; i++)
                    {
                        // The loop counts from 1, as the runtime's array functions do, while
                        // __GetElement is zero-based, hence the i - 1.
                        oFile = (FileRecord)__Usual.ToObject(aFiles.__GetElement((int)i - 1));
                        oFile.SaveToFolder(cFolder);
                    }
                }
            }
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual ListViewSelectionChanged(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oEvent = a[0];
            }
            // The base class handles the selection first, so SelectedCount and GetSelectedDBRecord
            // are current when the menu is updated.
            base.ListViewSelectionChanged(oEvent);
            MenuDisableEnable();
            return __Usual._NIL;
        }

        /// <summary>
        /// Folder-level items get 1 and records that are neither folders nor files get 0. A file's
        /// image is its DocType's position in aFileExtMap plus 3. A type not yet seen has its small
        /// and large icons added to the image lists and is appended to the map. For example, the
        /// first type seen becomes entry 1 and gets 4, and later files of that type find entry 1
        /// and also get 4.
        /// </summary>
        public override int GetImageIndex(DBRecord oItem)
        {
            int iImage = -1;
            FileRecord oFile;
            int iScan = -1;
            int iOffset = 3;
            if (RTFuncs.IsInstanceOfUsual(new __Usual((object)oItem), "FILEFOLDERLEVELITEM"))
            {
                iImage = 1;
            }
            else if (RTFuncs.IsInstanceOfUsual(new __Usual((object)oItem), "FILERECORD"))
            {
                oFile = (FileRecord)oItem;
                iScan = (int)RTFuncs.AScanExact((__Usual)aFileExtMap, (__Usual)oFile.DocType);
                if (iScan == 0)
                {
                    // Both lists receive an icon at the same time, so the same index works in
                    // small and large view.
                    RTFuncs.__InternalSend(((Vulcan.VO.ListView)oListView).SmallImageList, "add", new __Usual[] { new __Usual((object)oFile.SmallIcon) });
                    RTFuncs.__InternalSend(((Vulcan.VO.ListView)oListView).LargeImageList, "add", new __Usual[] { new __Usual((object)oFile.LargeIcon) });
                    RTFuncs.AAdd(aFileExtMap, (__Usual)oFile.DocType);
                    iImage = (int)RTFuncs.ALen(aFileExtMap) + iOffset;
                }
                else
                {
                    iImage = iScan + iOffset;
                }
            }
            else
            {
                iImage = 0;
            }

            return iImage;
        }

        /// <summary>
        /// An empty argument opens a multi-select file dialog. A string is treated as one path and
        /// an array as several paths, such as those from Drop. Any other type is logged and
        /// ignored.
        /// </summary>
        public virtual void New(__Usual uFileName)
        {
            string cFileName = "";
            if (RTFuncs.Empty(uFileName))
            {
                Vulcan.VO.OpenDialog oDialog = new Vulcan.VO.OpenDialog(new __Usual((object)this), (__Usual)"");
                oDialog.SetStyle((__Usual)OFN_ALLOWMULTISELECT, (__Usual)true);
                oDialog.SetStyle((__Usual)OFN_SHOWHELP, (__Usual)false);
                oDialog.SetStyle((__Usual)OFN_ENABLESIZING, (__Usual)true);
                oDialog.Show((__Usual)3);
                uFileName = oDialog.FileName;
            }

            // Covers both an empty argument and a cancelled dialog.
            if (RTFuncs.Empty(uFileName))
            {
                return;
            }

            // Make array of filenames
            __Array aFileNames;

            if (RTFuncs.IsArray(uFileName))
            {
                aFileNames = (__Array)uFileName;
            }
            else if (RTFuncs.IsString(uFileName))
            {
                aFileNames = new __Array(new __Usual[] { uFileName });
            }
            else
            {
                LibraryFunctions.DebugOutput((__Usual)"ERROR: unknown type to upload", uFileName);
                return;
            }

            // Upload all files in array
            uint uFileNameCount = RTFuncs.ALen(aFileNames);

            for (uint i = 1; i <= uFileNameCount; i++)
            {
                // Check if this file allready exists
                cFileName = (string)aFileNames.__GetElement((int)i - 1);

                // Looks for a listed record with the same name as the file part of the path. The
                // position found is 1-based, and 0 means the file is new.
                uint nIndex = RTFuncs.AScan((__Usual)aItems, (__Usual)(Codeblock)new FileNameCodeblock(cFileName));
                if (nIndex > 0) // File exists, ask to overwrite?
                {
                    if (!LibraryFunctions.YesNoBox(Languages.Language.GetLang("LANG_FILE_EXISTS"), LibraryFunctions.StringMerge(Languages.Language.GetLang("LANG_OVERWRITE_FILE"), (__Usual)System.IO.Path.GetFileName(cFileName)), (Vulcan.VO.Window)this))
                    {
                        // Declining to overwrite skips only this file; the rest of the list is
                        // still uploaded.
                        continue;
                    }
                }

                FileRecord oFile = null;
                if (nIndex > 0) // File exists, ask to overwrite?
                {
                    // An existing record keeps its place in the list and only has its content
                    // replaced, so Add is not called for it.
                    oFile = (FileRecord)__Usual.ToObject(aItems.__GetElement((int)nIndex - 1));
                    oFile.ReplaceFile(cFileName);
                }
                else // Create new filerecord
                {
                    if (((DBRecord)oItem).IsNew) // Save current item, in order to get UID
                    {
                        ((DBRecord)oItem).Save();
                    }
                    // NewFile comes from the owning item. A null result is logged, and this file
                    // is not added.
                    oFile = oItem.NewFile();
                    if (oFile != null)
                    {
                        // The record is added to the list only after its upload succeeds.
                        if (oFile.UploadFile(cFileName))
                        {
                            if (nIndex == 0) //New file
                            {
                                Add(oFile);
                            }
                        }
                    }
                    else
                    {
                        LibraryFunctions.DebugOutput((__Usual)"ERROR: oItem:NewFile() returned a null object - this method must be overwritten in order to not do this.", new __Usual((object)oItem));
                    }
                }
            }
        }

        /// <summary>
        /// Puts a dialog in pane 1 that shows the translated "file service disabled" text. The
        /// dialog's width and the window's height minus 20 size the label. This method also blocks
        /// later loads through lFileServiceDisabled.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void DisableFileService(params __Usual[] a)
        {
            Vulcan.VO.DialogWindow oDialog = new Vulcan.VO.DialogWindow(new __Usual((object)this), (__Usual)"IDD_DEFDLG", (__Usual)false);
            SetPaneClient(new __Usual((object)oDialog), (__Usual)1);
            __Usual width = RTFuncs.IVarGet(__Usual.ToObject(oDialog.CanvasArea), "Width");
            __Usual height = RTFuncs.IVarGet(__Usual.ToObject(CanvasArea), "Height") - (__Usual)20;
            Vulcan.VO.FixedText oFixedText = new Vulcan.VO.FixedText(
                new __Usual((object)oDialog),
                (__Usual)(-1),
                new __Usual((object)new Vulcan.VO.Point((__Usual)0, (__Usual)0)),
                new __Usual((object)new Vulcan.VO.Dimension(width, height)));
            // The draw style and alignment numbers are passed on as they stand.
            oFixedText.SetDrawStyle((__Usual)4u, (__Usual)true);
            oFixedText.SetDrawStyle((__Usual)1u, (__Usual)true);
            oFixedText.OwnerAlignment = (__Usual)1408u;
            oFixedText.TextValue = (__Usual)Languages.Language.GetLang("LANG_FILESERVICE_DISABLED");
            oFixedText.Show();

            lFileServiceDisabled = true;
        }

        /// <summary>
        /// Write-only. The value is used only when it equals DOOPEN, PROPERTIES or SAVEAS; any
        /// other symbol makes DoOpen do nothing and sets no default menu item.
        /// </summary>
        public virtual __Symbol DefaultAction
        {
            set
            {
                sDefaultAction = value;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Delete(params __Usual[] a)
        {
            // This local hides the aItems field and holds only the selected records.
            __Array aItems = GetSelectedDBRecords();
            // AScan gives the 1-based position of the first selected record whose ReadOnly is
            // true. Any nonzero result blocks the whole delete with a message, and no record is
            // deleted.
            if (RTFuncs.AScan((__Usual)aItems, (__Usual)(Codeblock)new ReadOnlyCodeblock()) != 0)
            {
                LibraryFunctions.InformationBox(Languages.Language.GetLang("LANG_DELETE"), Languages.Language.GetLang("LANG_MIDAFEN_ERROR_DELETE_FILE_NO_RIGHTS"), (Vulcan.VO.Window)oProject.ShellWindow);
            }
            else
            {
                base.Delete();
            }
        }

        /// <summary>
        /// The SAVEAS branch ignores oItem and saves the current selection instead.
        /// </summary>
        public override void DoOpen(DBRecord oItem)
        {
            if (oItem == null)
            {
                return;
            }

            if (sDefaultAction == new __Symbol("DOOPEN"))
            {
                OpenFile(oItem);
            }
            else if (sDefaultAction == new __Symbol("PROPERTIES"))
            {
                Properties(oItem);
            }
            else if (sDefaultAction == new __Symbol("SAVEAS"))
            {
                SaveAs();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void DrawControls(params __Usual[] a)
        {
            // No header is drawn in an inline dialog
        }

        /// <summary>
        /// Gathers the dropped files' names into an array, asking the event for each name by its
        /// 1-based number, then hands the array to New. New then skips its dialog but still asks
        /// before overwriting an existing file.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oDragEvent" })]
        public override __Usual Drop(params __Usual[] a)
        {
            __Usual oDragEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oDragEvent = a[0];
            }

            // An empty event or a drop with no files returns before New is called.
            if (RTFuncs.Empty(oDragEvent))
            {
                return __Usual._NIL;
            }

            int dwFileCount = (int)RTFuncs.IVarGet(__Usual.ToObject(oDragEvent), "FileCount");
            if (dwFileCount == 0)
            {
                return __Usual._NIL;
            }

            __Array aFileNames = new __Array(new __Usual[0]);
            for (int i = 1; i <= dwFileCount; i++)
            {
                RTFuncs.AAdd(aFileNames, RTFuncs.__InternalSend(oDragEvent, "FileName", new __Usual[] { (__Usual)i }));
            }
            New((__Usual)aFileNames);

            return __Usual._NIL;
        }

        /// <summary>
        /// Only file records carry an overlay; every other record gets 0.
        /// </summary>
        public override int GetOverlayImageIndex(DBRecord oItem)
        {
            int iImage = 0;

            if (RTFuncs.IsInstanceOfUsual(new __Usual((object)oItem), "FILERECORD"))
            {
                FileRecord oFile = (FileRecord)oItem;
                iImage = oFile.OverlayIconIndex;
            }
            else
            {
                iImage = 0;
            }

            return iImage;
        }

        /// <summary>
        /// Thin wrapper that returns LoadFromItem's result unchanged.
        /// </summary>
        public virtual bool Load(DBItem oItem, bool lForceReload)
        {
            bool lOk = LoadFromItem(oItem, lForceReload);
            return lOk;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void SaveAs(params __Usual[] a)
        {
            // Works on the current selection, so any caller, such as OpenFile's fallback, saves
            // what is selected.
            _DoSaveAs(GetSelectedDBRecords());
        }

        /// <summary>
        /// Always returns true. Loading the same item again without lForceReload is skipped, so the
        /// list is not refreshed needlessly. When the file service is disabled, oItem is left
        /// unchanged.
        /// </summary>
        public virtual bool LoadFromItem(DBItem oItem, bool lForceReload)
        {
            if (this.oItem != null && ((object)this.oItem == (object)oItem && !lForceReload))
            {
                return true;
            }

            if (lFileServiceDisabled)
            {
                return true;
            }

            // oItem must be set before RefreshListView, which reads its files, and before
            // MenuDisableEnable, which reads the new selection state.
            this.oItem = oItem;
            RefreshListView();
            MenuDisableEnable();

            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void MenuDisableEnable(params __Usual[] a)
        {
            // Returns early while the list view or its context menu is missing.
            if (oListView == null)
            {
                return;
            }

            _Menu oMenu = (_Menu)__Usual.ToObject(((Vulcan.VO.Control)oListView).ContextMenu);

            if (oMenu == null)
            {
                return;
            }

            // Single menuitem
            if (SelectedCount == 1 && RTFuncs.IsInstanceOfUsual(new __Usual((object)GetSelectedDBRecord()), "FILERECORD"))
            {
                FileRecord oFile = (FileRecord)GetSelectedDBRecord();
                if (!lReadOnly && !oFile.ReadOnly)
                {
                    oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOW_DELETE);
                }
                else
                {
                    oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOW_DELETE);
                }

                oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_OPENFILE);
                oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_SAVEAS);
                oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_PROPERTIES);
            }
            else // No, or several items selected disable the menu
            {
                oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_OPENFILE);
                oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_SAVEAS);
                oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_PROPERTIES);
                oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOW_DELETE);
            }

            // At least 2 items selected
            if (SelectedCount > 1)
            {
                oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_SAVEAS);

                // Delete is allowed only if no selected file record is read-only. Records of other
                // types do not affect it.
                bool lDeleteAllowed = true;
                __Array aFiles = GetSelectedDBRecords();
                int iCount = (int)RTFuncs.ALen(aFiles);
                for (int i = 1; i <= iCount; i++)
                {
                    if (RTFuncs.IsInstanceOfUsual(aFiles.__GetElement(i - 1), "FILERECORD")) // sanity check
                    {
                        FileRecord oFile = (FileRecord)__Usual.ToObject(aFiles.__GetElement(i - 1));
                        if (oFile.ReadOnly)
                        {
                            lDeleteAllowed = false;
                        }
                    }
                }

                if (!lReadOnly && lDeleteAllowed)
                {
                    oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOW_DELETE);
                }
                else
                {
                    oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOW_DELETE);
                }
            }

            if (!lReadOnly)
            {
                oMenu.EnableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_NEWFILE);
            }
            else
            {
                oMenu.DisableItem((__Usual)MNU_ITEM_FILERECORDLISTWINDOWMENU_NEWFILE);
            }

            // With PROPERTIES as the default action, no default menu item is set here.
            if (sDefaultAction == new __Symbol("DOOPEN"))
            {
                oMenu.SetDefault((uint)MNU_ITEM_FILERECORDLISTWINDOWMENU_OPENFILE);
            }
            else if (sDefaultAction == new __Symbol("SAVEAS"))
            {
                oMenu.SetDefault((uint)MNU_ITEM_FILERECORDLISTWINDOWMENU_SAVEAS);
            }
        }

        /// <summary>
        /// Passing null makes Properties use the selected record.
        /// </summary>
        public virtual void PropertiesMenuCommand()
        {
            Properties((DBRecord)null);
        }

        [ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual oMenuInitEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oMenuInitEvent = a[0];
            }
            // The base class handles the event first. The item states are then updated only when
            // the menu being opened is this window's file menu.
            base.MenuInit(oMenuInitEvent);
            if (RTFuncs.IsInstanceOfUsual(RTFuncs.IVarGet(__Usual.ToObject(oMenuInitEvent), "Menu"), "FILERECORDLISTWINDOWMENU"))
            {
                MenuDisableEnable();
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// A null argument uses the selected record, and opening does nothing when none is
        /// selected.
        /// </summary>
        public virtual void OpenFile(DBRecord oItem = null)
        {
            FileRecord oFile;

            if (oItem == null)
            {
                oFile = (FileRecord)GetSelectedDBRecord();
            }
            else
            {
                oFile = (FileRecord)oItem;
            }

            if (oFile != null)
            {
                // When opening fails and FileOperationFailed is false, the user is offered Save As
                // for the selection instead.
                if (!oFile.OpenFile())
                {
                    if (!oFile.FileOperationFailed) // It failed, but user did not cancel
                    {
                        SaveAs();
                    }
                }
            }
        }

        /// <summary>
        /// The dialog is read-only when either the window or the file is read-only. Only a dialog
        /// result of 1 updates the list entry and returns the file. Any other result, or no file at
        /// all, returns null.
        /// </summary>
        public override DBRecord Properties(DBRecord oItem)
        {
            DBRecord oRecord;
            FileRecord oFile;
            if (oItem == null)
            {
                oFile = (FileRecord)GetSelectedDBRecord();
            }
            else
            {
                oFile = (FileRecord)oItem;
            }

            if (oFile == null)
            {
                oRecord = null;
            }
            else
            {
                DynamicDrawerDBRecordDialog oDialog = new FilePropertiesDialog(
                    new __Usual((object)this),
                    new __Usual((object)oProject),
                    new __Usual((object)oFile),
                    (__Usual)(lReadOnly || oFile.ReadOnly));

                oDialog.Show();
                if (oDialog.Result == (__Usual)1)
                {
                    _UpdateItem(oFile, new __Symbol("UPDATE"));
                    oRecord = oFile;
                }
                else
                {
                    oRecord = null;
                }
            }

            return oRecord;
        }

        /// <summary>
        /// If the file-service-url2 preference is empty, the call changes nothing: lReadOnly and
        /// drag-and-drop stay as they were.
        /// </summary>
        public virtual void SetReadOnly(bool lReadOnly)
        {
            if (RTFuncs.Empty((__Usual)((IUserPreferenceService)((ProjectBase)oProject).AppData).GetPreferenceValue("file-service-url2")))
            {
                return;
            }

            this.lReadOnly = lReadOnly;
            // While read-only, drag-and-drop is off, so Drop cannot upload files.
            if (lReadOnly)
            {
                EnableDragDropClient((__Usual)false);
            }
            else
            {
                EnableDragDropClient((__Usual)true);
            }
        }

        /// <summary>
        /// aItems must be replaced before the base refresh, which builds the rows from it. Without
        /// an item, the list is emptied. The wait cursor is shown throughout.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void RefreshListView(params __Usual[] a)
        {
            LibraryFunctions.ShowWaitCursor();

            if (oItem == null)
            {
                aItems = new __Array(new __Usual[0]);
            }
            else
            {
                aItems = oItem.GetFiles();
            }

            base.RefreshListView();

            LibraryFunctions.ShowNormalCursor();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Rename(params __Usual[] a)
        {
            // Overridden to do nothing, handled instead through properties
        }

        /// <summary>
        /// Nothing is saved here; the method always reports success.
        /// </summary>
        public virtual bool Save()
        {
            bool lOk = true;
            return lOk;
        }

        /// <summary>
        /// Codeblock of one argument for AScan: it returns that record's ReadOnly value, so the
        /// scan stops at the first read-only record.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private sealed class ReadOnlyCodeblock : Codeblock
        {
            internal ReadOnlyCodeblock() : base(1)
            {
            }

            public override __Usual Eval(params __Usual[] a)
            {
                __Usual oFile = Codeblock._BlockArg(a, 0);
                return RTFuncs.IVarGet(__Usual.ToObject(oFile), "ReadOnly");
            }
        }

        /// <summary>
        /// Matches a record whose Name equals the file name part of the stored path. For example,
        /// with C:\docs\report.txt it compares Name with report.txt, so files of the same name from
        /// different folders count as the same file.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private sealed class FileNameCodeblock : Codeblock
        {
            private readonly string cFileName;

            internal FileNameCodeblock(string cFileName) : base(1)
            {
                this.cFileName = cFileName;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                __Usual oFile = Codeblock._BlockArg(a, 0);
                return (__Usual)LibraryFunctions.StrEquals((string)RTFuncs.IVarGet(__Usual.ToObject(oFile), "Name"), System.IO.Path.GetFileName(cFileName));
            }
        }
    }
}
