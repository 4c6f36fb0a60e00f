using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Languages;
using Integration.Office;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Base of the VO dialogs that import or update records from an Excel sheet. The dialog
    /// shows the file and sheet to read, the first data row, the subclass's extra settings and one
    /// row per import attribute (a tick to include it and the sheet column it reads). Start reads
    /// the sheet row by row into ImportRow inside one transaction, which is committed only when
    /// every step succeeded; the logger's messages are shown at the end.
    /// </summary>
    public abstract class ExcelUpdaterDialog : DialogWithProgressWindow
    {
        protected Project oProject;
        protected MsgLoggerShowsMessagesBase oLogger;
        /// <summary>The subclass's identifier columns (InitializeAttributes), shown first.</summary>
        protected __Array aCustomAttributes = new __Array();
        /// <summary>The dynamic-data attributes built from oWindowCache (shown under cDynDataName).</summary>
        protected __Array aDynDataAttributes = new __Array();
        protected Domain.DynGui.WindowCache oWindowCache;
        protected FieldDataManager oFieldDataManager;
        protected string cDynDataName = "";
        /// <summary>Tick the attributes whose name a header cell of the sheet holds, when the sheet is read.</summary>
        protected bool lEnableMatchedFields;
        /// <summary>The text after the number of affected rows in the closing message.</summary>
        protected string cNumberOfRowsAffected = "";
        protected List<ExcelImportAttribute> aExcelImportAttributes = new List<ExcelImportAttribute>();
        protected string cFileName = "";
        protected GUIElementButton oGEFileButton;
        protected GUIElementComboBox oGESheet;
        protected GUIElementText oGEFirstRow;
        private __Array aAttributes;

        public ExcelUpdaterDialog(object oOwner, Project oProject, bool lModal)
            : base(new __Usual(oOwner), __Usual._NIL, lModal)
        {
            this.oProject = oProject;
            this.oLogger = CreateMsgLogger();
            this.Size = new Dimension(640, 640);
            InitializeAttributes();
            aAttributes = BuildImportAttributes();
            if (oWindowCache != null && oFieldDataManager != null)
            {
                aDynDataAttributes = DynamicImportAttributeBuilder.Build(oWindowCache, oFieldDataManager, oProject);
                HandleDynDataAttributesCreated();
            }
            _DrawSettings();
        }

        protected abstract void InitializeAttributes(params __Usual[] a);
        public abstract __Array BuildImportAttributes(params __Usual[] a);
        /// <summary>Imports one sheet row; false stops the import (and nothing is committed).</summary>
        public abstract bool ImportRow(__Array aRowData, __Array aAttributes);
        public virtual bool BeforeImport(params __Usual[] a) => true;
        public virtual bool AfterImport(params __Usual[] a) => true;
        public virtual void AddExtraSettings(DynamicGUIDrawer oDrawer) { }
        public virtual void NotifyImportDone(bool lCommitted) { }
        protected virtual MsgLoggerShowsMessagesBase CreateMsgLogger() => new MsgLogger();
        /// <summary>Lets a subclass narrow aDynDataAttributes once they are built.</summary>
        protected virtual void HandleDynDataAttributesCreated() { }
        /// <summary>Runs after a sheet's header row was matched to the attributes.</summary>
        protected virtual void HandleSheetWasRead() { }

        /// <summary>
        /// Checks the included attributes: each gets the run's logger, and each must name a valid
        /// sheet column (a mandatory attribute is always included). Errors are marked on the
        /// attribute's column field and logged.
        /// </summary>
        public virtual bool _ValidateImportAttributes(__Array aAttribs)
        {
            bool lValid = true;
            for (int i = 1; i <= (int)ALen(aAttribs); i++)
            {
                ImportAttribute oAttribute = (ImportAttribute)__Usual.ToObject(aAttribs[i - 1]);
                oAttribute.ClearError();
                oAttribute.Logger = oLogger;
                oAttribute.ColOffset = 0;
                if (!oAttribute.CheckIfDataColumnIsValid())
                {
                    oLogger.LogErrNoRow(Language.GetLang("LANG_COL") + " (" + oAttribute.Name + "): '" + oAttribute.DataCol + "'");
                    lValid = false;
                }
            }
            return lValid;
        }

        /// <summary>True when a dynamic-data attribute is part of the import.</summary>
        public virtual bool IncludeDynamicAttributeInImport(params __Usual[] a)
        {
            for (int i = 1; i <= (int)ALen(aDynDataAttributes); i++)
            {
                if (((ImportAttribute)__Usual.ToObject(aDynDataAttributes[i - 1])).IncludeInImport)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual ExcelImportAttribute GetExcelImportAttribute(string cName)
        {
            return aExcelImportAttributes.Find(o => o.Attribute.Name == cName);
        }

        public virtual GUIElementLogical GetImportAttributeCheckBox(string cName)
        {
            return GetExcelImportAttribute(cName)?.CheckBox;
        }

        /// <summary>
        /// Makes the named attribute mandatory (ticked and locked, as it is always imported) or
        /// optional again; lExcludeIfOptional also clears the tick of an attribute that is not
        /// mandatory (an identifier column that only the chosen match option reads).
        /// </summary>
        public virtual void SetMandatoryAttributeStatus(string cName, bool lMandatory, bool lExcludeIfOptional)
        {
            ExcelImportAttribute oExcelAttribute = GetExcelImportAttribute(cName);
            if (oExcelAttribute == null)
            {
                return;
            }
            oExcelAttribute.Attribute.IsMandatory = lMandatory;
            if (lMandatory)
            {
                oExcelAttribute.CheckBox.Disable();
                oExcelAttribute.CheckBox.Value = true;
            }
            else
            {
                oExcelAttribute.CheckBox.Enable();
                if (lExcludeIfOptional)
                {
                    oExcelAttribute.CheckBox.Value = false;
                }
            }
        }

        /// <summary>Locks or unlocks the tick and the column of the named attribute.</summary>
        public virtual void SetAttributeControlsReadOnly(string cName, bool lReadOnly)
        {
            ExcelImportAttribute oExcelAttribute = GetExcelImportAttribute(cName);
            if (oExcelAttribute != null)
            {
                oExcelAttribute.CheckBox.SetReadOnly(lReadOnly);
                oExcelAttribute.TextField.SetReadOnly(lReadOnly);
            }
        }

        /// <summary>Asks for the Excel file and reads its sheets.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ChooseFile(params __Usual[] a)
        {
            OpenDialog oFileDialog = new OpenDialog(__Usual.op_Implicit(this), "");
            oFileDialog.SetFilter(new __Array(new __Usual[] { "*.XLS;*.XLSX" }), new __Array(new __Usual[] { Language.GetLang("LANG_EXCEL_FILE") }), 1);
            if (!(bool)oFileDialog.Show() || Empty(oFileDialog.FileName))
            {
                return;
            }
            OpenFile((string)oFileDialog.FileName);
        }

        /// <summary>Takes the file to import from: lists its sheets and reads the active one's header row.</summary>
        public virtual bool OpenFile(string cFile)
        {
            ExcelReader oReader = new ExcelReader(cFile);
            if (!oReader.Start())
            {
                return false;
            }
            cFileName = cFile;
            oGEFileButton.SetMethodResult(cFile, cFile);
            ComboBox oSheets = (ComboBox)oGESheet.Control;
            __Array aSheets = new __Array();
            foreach (__Usual uSheet in oReader.Sheets)
            {
                AAdd(aSheets, new __Array(new __Usual[] { uSheet, uSheet }));
            }
            oSheets.FillUsing(aSheets);
            oSheets.SelectItem(oSheets.FindItem(oReader.GetActiveSheetName()));
            _ReadSheet(oReader);
            oReader.Quit();
            oStartStopButton.Enable();
            return true;
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            ControlEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ControlEvent : null;
            if (oEvent != null && oGESheet != null && oEvent.Control == oGESheet.Control && !Empty(cFileName))
            {
                ExcelReader oReader = new ExcelReader(cFileName);
                if (oReader.Start())
                {
                    _ReadSheet(oReader);
                    oReader.Quit();
                }
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Reads the header row (the row above the first data row) of the chosen sheet: an attribute
        /// whose name a header cell holds gets that cell's column, and with lEnableMatchedFields its
        /// tick too.
        /// </summary>
        /// <summary>The reader reads the sheet picked in the sheet box, if one is picked.</summary>
        private void _SelectSheet(ExcelReader oReader)
        {
            string cSheet = (string)((ComboBox)oGESheet.Control).CurrentItem;
            if (!Empty(cSheet))
            {
                oReader.SetActiveSheet(cSheet);
            }
        }

        protected virtual void _ReadSheet(ExcelReader oReader)
        {
            _SelectSheet(oReader);
            int nHeaderRow = _FirstDataRow() - 1;
            if (nHeaderRow >= 1)
            {
                __Array aHeader = oReader.ReadRow(nHeaderRow);
                for (int nCol = 1; nCol <= (int)ALen(aHeader); nCol++)
                {
                    string cHeader = AllTrim(AsString(aHeader[nCol - 1])).ToUpper();
                    ExcelImportAttribute oMatch = Empty(cHeader) ? null : aExcelImportAttributes.Find(o => AllTrim(o.Attribute.Name).ToUpper() == cHeader);
                    if (oMatch != null)
                    {
                        oMatch.TextField.Value = ExcelWrapperBase.ColumnAddressFromNumber(nCol);
                        if (lEnableMatchedFields)
                        {
                            oMatch.CheckBox.Value = true;
                        }
                    }
                }
            }
            HandleSheetWasRead();
        }

        private int _FirstDataRow()
        {
            int nRow = (int)Val(AsString(oGEFirstRow.Value));
            return nRow < 1 ? 1 : nRow;
        }

        /// <summary>The import run (the Start button).</summary>
        public override void DoActions()
        {
            oLogger = CreateMsgLogger();
            __Array aImportAttribs = new __Array();
            foreach (ExcelImportAttribute oExcelAttribute in aExcelImportAttributes)
            {
                oExcelAttribute.Attribute.DataCol = AllTrim(AsString(oExcelAttribute.TextField.Value));
                oExcelAttribute.Attribute.IncludeInImport = (bool)oExcelAttribute.CheckBox.Value;
                if (oExcelAttribute.Attribute.IncludeInImport)
                {
                    AAdd(aImportAttribs, __Usual.op_Implicit(oExcelAttribute.Attribute));
                }
            }
            bool lCommitted = false;
            if (!_ValidateImportAttributes(aImportAttribs))
            {
                oLogger.ShowMessages(this, Caption, Language.GetLang("LANG_ERROR"));
                return;
            }
            ExcelReader oReader = new ExcelReader(cFileName);
            if (!oReader.Start())
            {
                return;
            }
            _SelectSheet(oReader);
            int nLastCol = 1;
            for (int i = 1; i <= (int)ALen(aImportAttribs); i++)
            {
                nLastCol = Math.Max(nLastCol, ((ImportAttribute)__Usual.ToObject(aImportAttribs[i - 1])).ExcelColAsInt);
            }
            int nFirstRow = _FirstDataRow();
            int nLastRow = oReader.MaxRow;
            oProject.Connection.BeginTransaction();
            bool lOk = BeforeImport();
            if (lOk)
            {
                ShowProgress(false, Math.Max(nLastRow - nFirstRow + 1, 1));
                for (int nRow = nFirstRow; nRow <= nLastRow; nRow++)
                {
                    // A stop during the run (when the dialog allows it) ends the import without
                    // keeping what was done.
                    if (!lInProgress)
                    {
                        lOk = false;
                        break;
                    }
                    oLogger.RowNo = nRow;
                    if (!ImportRow(oReader.ReadRow(nRow, 1, nLastCol), aImportAttribs))
                    {
                        lOk = false;
                        break;
                    }
                    oProgress.IncrementProgressBy(1);
                }
                HideProgress();
            }
            oReader.Quit();
            lOk = lOk && AfterImport();
            if (lOk)
            {
                lCommitted = oProject.Connection.Commit();
            }
            else
            {
                oProject.Connection.Rollback();
            }
            NotifyImportDone(lCommitted);
            string cMessage = lCommitted
                ? AsString(oLogger.AffectedRows) + " " + cNumberOfRowsAffected
                : Language.GetLang("LANG_TRANSACTION_ABORTED");
            oLogger.ShowMessages(this, Caption, cMessage);
        }

        /// <summary>
        /// Draws the file group (file, sheet, first data row), the subclass's extra settings, and
        /// one row per attribute: the identifier and built attributes, then the dynamic data.
        /// </summary>
        private void _DrawSettings()
        {
            DrawerProperties oProps = new DrawerProperties();
            oProps.ColumnWidth = new __Array(new __Usual[] { 250 });
            oProps.DrawBorder = true;
            oProps.BorderLabel = Language.GetLang("LANG_EXCEL_FILE");
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oProps));
            oDrawer.Add(Language.GetLang("LANG_EXCEL_FILE") + ":", __Usual.op_Implicit(oGEFileButton = new GUIElementButton("ChooseFile", 2, "", "", new Dimension(340, 20))));
            oDrawer.Add(Language.GetLang("LANG_SHEET") + ":", __Usual.op_Implicit(oGESheet = new GUIElementComboBox(new __Array(), 4, new Dimension(210, 20), "", false)));
            oDrawer.Add(Language.GetLang("LANG_ROW") + ":", __Usual.op_Implicit(oGEFirstRow = new GUIElementText(new Dimension(40, 20))));
            AddExtraSettings(oDrawer);
            BoundingBox oBox = oDrawer.Draw(this, new Point(5, (int)IVarGet(__Usual.ToObject(CanvasArea), "Top") - 10));
            oGEFirstRow.Value = "2";

            oProps.BorderLabel = Language.GetLang("LANG_COL");
            oBox = _DrawAttributes(oProps, global::Library.Functions.ArrayMerge(aCustomAttributes, aAttributes), oBox);
            if (ALen(aDynDataAttributes) > 0)
            {
                oProps.BorderLabel = cDynDataName;
                _DrawAttributes(oProps, aDynDataAttributes, oBox);
            }
            AddButtons(false);
        }

        private BoundingBox _DrawAttributes(DrawerProperties oProps, __Array aAttribs, BoundingBox oBelow)
        {
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oProps));
            List<ExcelImportAttribute> aDrawn = new List<ExcelImportAttribute>();
            for (int i = 1; i <= (int)ALen(aAttribs); i++)
            {
                ImportAttribute oAttribute = (ImportAttribute)__Usual.ToObject(aAttribs[i - 1]);
                if (aExcelImportAttributes.Exists(o => o.Attribute == oAttribute))
                {
                    continue;
                }
                ExcelImportAttribute oExcelAttribute = new ExcelImportAttribute(oAttribute, new GUIElementLogical(), new GUIElementText(new Dimension(40, 20)));
                oAttribute.ColGuiElement = oExcelAttribute.TextField;
                oDrawer.Add(oAttribute.Label, new __Array(new __Usual[] { __Usual.op_Implicit(oExcelAttribute.CheckBox), __Usual.op_Implicit(oExcelAttribute.TextField) }));
                aExcelImportAttributes.Add(oExcelAttribute);
                aDrawn.Add(oExcelAttribute);
            }
            BoundingBox oBox = oDrawer.Draw(this, new Point(oBelow.Left, oBelow.Bottom - 10));
            foreach (ExcelImportAttribute oExcelAttribute in aDrawn)
            {
                // A mandatory attribute is always imported: ticked and locked.
                if (oExcelAttribute.Attribute.IsMandatory)
                {
                    oExcelAttribute.CheckBox.Disable();
                    oExcelAttribute.CheckBox.Value = true;
                }
            }
            return oBox;
        }
    }
}
