/*
 * Provides a base page class for tabbed dialogs and a settings object for drawing tab windows;
 * nothing in this file links the two types. TabDialogPage gives default answers for a subclass to
 * replace: the exports and Save report success without doing anything, Load reports failure,
 * HasChanged is false, and DrawControls, SetFirstTabControl, SetReadOnly and MarkElements do
 * nothing. Its Destroy tears down the context menu and the menu before the base window is
 * destroyed. TabWindowDrawerProperties is a plain set of layout and save options whose constructor
 * fills in defaults, including a separate DrawerProperties for group boxes; DynamicTabWindow
 * passes such an object to DrawTabs.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;



namespace Torvoza.Galtenix.ProjectLibrary
{
    /// <summary>
    /// Takes part in Excel and Word export through the two interfaces, but every export member here
    /// returns true and writes nothing.
    /// </summary>
    public class @TabDialogPage : DialogWindow, IExport2Excel, IExport2Word
    {
        public @TabDialogPage() : base()
        {
            return;
        }

        /// <summary>
        /// Read only through ControlsDrawn. Nothing in this class sets it, so it stays false unless
        /// a subclass assigns it.
        /// </summary>
        protected bool lControlsDrawn;

        /// <summary>
        /// Reports success without exporting anything, so a caller that checks the result goes on
        /// as if the export had run.
        /// </summary>
        public virtual bool Export2Excel()
        {
            bool RetVal;

            // Export2Excel is handled by Window itself
            RetVal = true;

            DoEpilog:
            return RetVal;
        }

        public virtual bool ControlsDrawn
        {
            get
            {
                bool RetVal;

                RetVal = lControlsDrawn;

                DoEpilog:
                return RetVal;
            }
        }

        /// <summary>
        /// The writer and header style are ignored, so this page adds nothing to the sheet and
        /// still reports success.
        /// </summary>
        public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
        {
            bool RetVal;

            // DoExport2Excel is handled by Window itself
            RetVal = true;

            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// Same as Export2Excel: success with no output.
        /// </summary>
        public virtual bool Export2Word()
        {
            bool RetVal;

            // Export2Word is handled by Window itself
            RetVal = true;

            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// The writer and header style are ignored and true is returned, so no rows from this page
        /// reach the document.
        /// </summary>
        public override bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
        {
            bool RetVal;

            // DoExport2Word is handled by Window itself
            RetVal = true;

            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// Does nothing here. Subclasses override it to create their controls.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void DrawControls(params __Usual[] arglist)
        {
            // This should be overwritten in all TabDialogPage classes..You WILL NOT have a choice:o)
            DoEpilog:
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] arglist)
        {
            // The context menu is destroyed through a late-bound Destroy call and then set to NIL,
            // so a second Destroy skips it.
            if (!VulcanRTFuncs.Functions.IsNil(ContextMenu))
            {
                VulcanRTFuncs.Functions.__InternalSend(ContextMenu, "Destroy");
                ContextMenu = __Usual._NIL;
            }


            // Close main menu
            if (!VulcanRTFuncs.Functions.IsNil(Menu))
            {
                // The main menu is handled the same way, also before the base Destroy runs.
                VulcanRTFuncs.Functions.__InternalSend(Menu, "Destroy");
                Menu = __Usual._NIL;
            }


            // The base window is destroyed last, after both menus are released.
            __Usual RetVal = (base.Destroy());
            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// Always false here, so a caller asking whether the page changed gets no changes unless a
        /// subclass overrides it.
        /// </summary>
        public virtual bool HasChanged
        {
            get
            {
                bool RetVal;

                RetVal = false;

                DoEpilog:
                return RetVal;
            }
        }

        /// <summary>
        /// Returns false without reading the manager, so a caller that treats false as failure sees
        /// this page fail to load until a subclass implements it.
        /// </summary>
        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            bool RetVal;

            // Implement in TabDialogPage class
            RetVal = false;

            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// Write-only. The assigned value is dropped in this class.
        /// </summary>
        public virtual __Usual MarkElements
        {
            set
            {
                //Implement in DialogWindowBrowse Class
                DoEpilog:
                return;
            }
        }

        [ClipperCallingConvention(new string[] { "oME" })]
        public override __Usual MouseButtonDown(params __Usual[] arglist)
        {
            __Usual oME = arglist != null && arglist.Length > 0 ? arglist[0] : __Usual._NIL;

            // The page takes focus before the base handles the click, so clicking an empty area
            // moves keyboard focus to the page.
            SetFocus();

            __Usual RetVal = (base.MouseButtonDown(oME));
            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// Returns true without saving, so a read-only or unimplemented page never blocks a save.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] arglist)
        {
            bool RetVal;

            // Always ok if on read only - implemented by child class
            RetVal = true;

            DoEpilog:
            return RetVal;
        }

        /// <summary>
        /// No-op default for pages that contain no further controls.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void SetFirstTabControl(params __Usual[] arglist)
        {
            // Default behaviour in TabDialogPage class
            // Should be overwritten by all child controls
            // that contain more controls
            DoEpilog:
            return;
        }

        /// <summary>
        /// Ignores the flag here; DynamicTabWindow.SetReadOnly forwards the same kind of flag to
        /// its dialog.
        /// </summary>
        public virtual void SetReadOnly(bool lValue)
        {
            // Must be overwritten by childs
            DoEpilog:
            return;
        }
    }
}


namespace Torvoza.Galtenix.ProjectLibrary
{
    /// <summary>
    /// Layout and save options for drawing a tab window, read and written through virtual
    /// properties. Fields the constructor does not set start as false.
    /// </summary>
    public class TabWindowDrawerProperties
    {
        /// <summary>
        /// The argument list is ignored; every instance starts with the same defaults.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public TabWindowDrawerProperties(params __Usual[] arglist)
        {
            lDrawLazy = false;
            lDrawTabs = true;
            lTexture = true;
            lTabStyleFillWidth = false;
            lNotifySelectedControl = false;
            lDrawAllInFirstColumn = false;
            // Default spacing: 6 at the top, 5 at the sides, 5 between columns and 5 between rows.
            nTopSpacing = 6;
            nLeftRightSpacing = 5;
            nColumnSpacing = 5;
            nRowSpacing = 5;
            // Each instance creates its own DrawerProperties, so changing the group spacing of one
            // instance does not change another unless the same object is assigned to both.
            oGroupDrawerProperties = new DrawerProperties();
            oGroupDrawerProperties.VerticalSpacingBetweenRows = 1;
            oGroupDrawerProperties.CaptionHeightBelowBorder = 6;
            oGroupDrawerProperties.BorderPadding = 5;
            oGroupDrawerProperties.HorizontalSpacingBetweenElements = 4;
        }

        protected bool lDrawLazy;
        protected bool lDrawTabs;
        protected bool lTexture;
        protected bool lTabStyleFillWidth;
        protected bool lDrawAllInFirstColumn;
        protected bool lNotifySelectedControl;
        /// <summary>
        /// lAllowSaveUsingChangeList, lAllowSaveUsingLogNote and lForceSaveUsingChangeList are
        /// never set in the constructor and start as false.
        /// </summary>
        protected bool lAllowSaveUsingChangeList;
        protected bool lAllowSaveUsingLogNote;
        protected bool lForceSaveUsingChangeList;
        protected bool lAutoSaveWhenRemovingElement;
        protected int nTopSpacing;
        protected int nLeftRightSpacing;
        protected int nColumnSpacing;
        protected int nRowSpacing;
        protected DrawerProperties oGroupDrawerProperties;
        protected bool lAlignGroupsToMaxLabel;

        /// <summary>
        /// Defaults to false, because the constructor does not set it.
        /// </summary>
        public virtual bool AlignGroupsToMaxLabel
        {
            get
            {
                bool RetVal;

                RetVal = lAlignGroupsToMaxLabel;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lAlignGroupsToMaxLabel = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Starts as false; only this setter changes it.
        /// </summary>
        public virtual bool AllowSaveUsingChangeList
        {
            get
            {
                bool RetVal;

                RetVal = lAllowSaveUsingChangeList;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lAllowSaveUsingChangeList = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to 5. The setter stores any int without checking it.
        /// </summary>
        public virtual int ColumnSpacing
        {
            get
            {
                int RetVal;

                RetVal = nColumnSpacing;

                DoEpilog:
                return RetVal;
            }

            set
            {
                nColumnSpacing = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to true, the only option besides lTexture that the constructor sets to true.
        /// </summary>
        public virtual bool DrawTabs
        {
            get
            {
                bool RetVal;

                RetVal = lDrawTabs;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lDrawTabs = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Starts as false; only this setter changes it.
        /// </summary>
        public virtual bool AllowSaveUsingLogNote
        {
            get
            {
                bool RetVal;

                RetVal = lAllowSaveUsingLogNote;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lAllowSaveUsingLogNote = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public virtual bool DrawAllInFirstColumn
        {
            get
            {
                bool RetVal;

                RetVal = lDrawAllInFirstColumn;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lDrawAllInFirstColumn = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public virtual bool DrawLazy
        {
            get
            {
                bool RetVal;

                RetVal = lDrawLazy;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lDrawLazy = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to 5. The setter stores any int without checking it.
        /// </summary>
        public virtual int RowSpacing
        {
            get
            {
                int RetVal;

                RetVal = nRowSpacing;

                DoEpilog:
                return RetVal;
            }

            set
            {
                nRowSpacing = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Starts as false; only this setter changes it.
        /// </summary>
        public virtual bool ForceSaveUsingChangeList
        {
            get
            {
                bool RetVal;

                RetVal = lForceSaveUsingChangeList;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lForceSaveUsingChangeList = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Returns the DrawerProperties object itself, so changes made through the returned object
        /// alter these properties directly.
        /// </summary>
        public virtual DrawerProperties GroupDrawerProperties
        {
            get
            {
                DrawerProperties RetVal;

                RetVal = oGroupDrawerProperties;

                DoEpilog:
                return RetVal;
            }

            set
            {
                // Replaces the object created in the constructor. Passing null makes the getter
                // return null.
                oGroupDrawerProperties = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to 5.
        /// </summary>
        public virtual int LeftRightSpacing
        {
            get
            {
                int RetVal;

                RetVal = nLeftRightSpacing;

                DoEpilog:
                return RetVal;
            }

            set
            {
                nLeftRightSpacing = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public virtual bool NotifySelectedControl
        {
            get
            {
                bool RetVal;

                RetVal = lNotifySelectedControl;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lNotifySelectedControl = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public virtual bool TabStyleFillWidth
        {
            get
            {
                bool RetVal;

                RetVal = lTabStyleFillWidth;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lTabStyleFillWidth = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public virtual bool Texture
        {
            get
            {
                bool RetVal;

                RetVal = lTexture;

                DoEpilog:
                return RetVal;
            }

            set
            {
                lTexture = value;
                DoEpilog:
                return;
            }
        }

        /// <summary>
        /// Defaults to 6, one more than the other spacing values.
        /// </summary>
        public virtual int TopSpacing
        {
            get
            {
                int RetVal;

                RetVal = nTopSpacing;

                DoEpilog:
                return RetVal;
            }

            set
            {
                // Stores any int without checking it.
                nTopSpacing = value;
                DoEpilog:
                return;
            }
        }

    }
}
