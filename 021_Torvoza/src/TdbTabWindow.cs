/*
 * Provides the tabbed detail pane for a database item: a heading, a lock icon, Save and log
 * buttons, and a tab control whose pages include one per dynamic flag. Load decides editability
 * from the item's Editable value and calls SetReadOnly, which toggles Save and forwards the state
 * to each tab page that has a SETREADONLY method. The lIsReadOnly field is state shared by these
 * calls, and SetReadOnly compares against it so that a repeated value does nothing. Notify
 * refreshes the heading after a save and passes events to the owner, while MouseDrag sets the
 * cursor to show whether dragged objects may land on a relation list page.
 */
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Functions = VulcanRTFuncs.Functions;

	public class TdbTabWindow
	:DbItemTabWindow
	{
		/// <summary>
		/// VO's Init(oTdbViewWindow, oProject) as TdbViewWindow makes its detail panes: the view window they report to;
		/// the item's heading, the lock icon shown while it can't be edited (Load), the Save and log buttons
		/// (SetReadOnly, Load, ShowFullLog) over the tab control the kinds' pages go in (AppendDynamicTabs).
		/// </summary>
		public TdbTabWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The as-cast leaves the view window null for an argument of another type, while the
			// project cast throws on a wrong type.
			oTdbViewWindow = args.Length > 0 ? Usual.ToObject(args[0]) as TdbViewWindow : null;
			oProject = args.Length > 1 ? (Torvoza.Galtenix.Classes.Project)Usual.ToObject(args[1]) : null;
			// Each control gets id -1 and a fixed pixel position: the icon at the left, then the
			// heading and the two buttons, with the tab control starting at y 40 below them.
			oFixedIcon = new FixedIcon(this, -1, new Point(4, 4), new Dimension(32, 32));
			oFixedIcon.SetIcon(new Icon(new Resource_IDT_LOCKED(), Usual._NIL, 32, 32));
			// Hidden at start; Load shows it only for an item that is not editable.
			oFixedIcon.Hide();
			oHeading = new FixedText(this, -1, new Point(44, 10), new Dimension(356, 24), "");
			oSaveButton = new PushButton(this, -1, new Point(410, 10), new Dimension(90, 20));
			// The SAVE symbol matches the event that Notify checks for before reloading the
			// heading.
			oSaveButton.HyperLabel = new HyperLabel(new Symbol("SAVE"), Languages.Language.GetLang("LANG_SAVE"));
			oLogButton = new PushButton(this, -1, new Point(505, 10), new Dimension(90, 20));
			// The SHOWFULLLOG name matches the ShowFullLog method below.
			oLogButton.HyperLabel = new HyperLabel(new Symbol("SHOWFULLLOG"), Languages.Language.GetLang("LANG_LOG"));
			oTabControl = new Vo.Library.MyTabControl(this, -1, new Point(0, 40), new Dimension(600, 600));
		}

        protected TdbViewWindow oTdbViewWindow;
        protected PushButton oSaveButton;
        protected PushButton oLogButton;
        /// <summary>
        /// Starts false, so a first SetReadOnly(false) returns at once and leaves the Save button
        /// and pages untouched.
        /// </summary>
        protected bool lIsReadOnly = false;
        /// <summary>
        /// Adds one TdbExtraDynamicFlagWindow page for each non-empty flag that the project's
        /// window cache lists for cPlacement; nPermission is the highest TdbRights value that still
        /// gives editable pages.
        /// </summary>
        public virtual void AppendDynamicTabs(string cPlacement, int nPermission)
        {
            DynamicFlagWindow oDynTabWin;
            Domain.DynGui.FlagCache oFlag;
            Symbol nId;
            IList<Domain.DynGui.FlagCache> flags;
            Domain.DynGui.WindowCache oWindow = oProject.MidafenWindowCache;

            // With no window cache there are no dynamic tabs, and the tab control is left as it
            // is.
            if (Functions.Empty(__Usual.op_Implicit(oWindow)))
                return;

            flags = oWindow.GetFlagsWithPlacement(cPlacement);

            // Flags are visited in list order, so appended tabs keep the cache's order after any
            // existing tabs.
            int nLastFlag = flags.Count - 1;
            for (int i = 0; i <= nLastFlag; i++)
            {
                oFlag = flags[i];

                if (!Functions.Empty(__Usual.op_Implicit(oFlag)))
                {
                    // Example: TdbRights 3 with nPermission 2 gives read-only pages, and TdbRights
                    // 2 or lower gives editable ones. The value is the same for every flag in the
                    // loop.
                    bool readOnly = ((int)oProject.User.TdbRights > nPermission);
                    oDynTabWin = new TdbExtraDynamicFlagWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject), __Usual.op_Implicit(oFlag));
                    // The page is 30 pixels shorter than the 600 by 600 tab control.
                    oDynTabWin.Size = new Dimension(600, 600 - 30);
                    oDynTabWin.SetReadOnly(readOnly);
                    // FlagNo 7 gives the tab symbol DynTab_7, so each flag number yields its own
                    // tab id.
                    nId = Functions.String2Symbol("DynTab_" + oFlag.FlagNo);

                    // An empty Position appends the page at the end; otherwise it is inserted at
                    // that position.
                    if (Functions.Empty(oFlag.Position))
                    {
                        this.oTabControl.AppendTab(
                            nId,
                            oFlag.Name,
                            oDynTabWin,
                            0);
                    }
                    else
                    {
                        this.oTabControl.InsertTab(
                            oFlag.Position,
                            nId,
                            oFlag.Name,
                            oDynTabWin,
                            0);
                    }
                }
            }
        }
        /// <summary>
        /// Takes the item and a force-reload flag as optional arguments and passes both on to the
        /// base Load.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
        public override bool Load(params Usual[] a)
        {
            Usual oItem = default(Usual), lForceLoad = default(Usual);
            if (a != null && a.Length > 0)
            {
                oItem = a[0];
                if (a.Length > 1)
                    lForceLoad = a[1];
            }

            // With no item the pane is read-only, the lock icon is hidden and the log button is
            // disabled.
            if (Functions.Empty(oItem))
            {
                this.SetReadOnly(true);
                this.oFixedIcon.Hide();
                this.oLogButton.Disable();
            }
            else
            {
                this.oLogButton.Enable();

                // The item's Editable instance variable decides the state, and a non-editable item
                // shows the lock icon.
                if ((bool)Functions.IVarGet(Usual.ToObject(oItem), "Editable"))
                {
                    this.SetReadOnly(false);
                    this.oFixedIcon.Hide();
                }
                else
                {
                    this.SetReadOnly(true);
                    this.oFixedIcon.Show();
                }
            }

            // Read-only state is set before the base load runs, and the heading is filled only
            // when the base load succeeds.
            if(base.Load(new Usual[] { oItem, lForceLoad }))
            {
                this.LoadHeading((Torvoza.Galtenix.Classes.DBItem)Usual.ToObject(oItem));
                return true;
            }
            else
            {
                // A failed load forces read-only, but the lock icon and log button keep the state
                // set above.
                this.SetReadOnly(true);
                return false;
            }
        }
        public virtual void LoadHeading(Torvoza.Galtenix.Classes.DBItem oItem)
        {
            Library.Functions.DebugOutput("WARNING: should be implemented");
        }
		/// <summary>
		/// Sets the cursor to show whether dragged objects are accepted: only an editable system or
		/// component relation list page accepts, and only when every dragged object is a TDBSYSTEM.
		/// Every path returns NIL.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
		public override unsafe Usual MouseDrag(params Usual[] a)
		{
            Usual oMouseEvent = default(Usual), aObjects = default(Usual);
            if (a != null && a.Length > 0)
            {
                oMouseEvent = a[0];
                if (a.Length > 1)
                    aObjects = a[1];
            }

            // Only the mouse event is passed on; the dragged objects are checked here.
            base.MouseDrag(oMouseEvent);

			if(
				Functions.IsInstanceOfUsual(this.oTabControl.CurrentPage,"TDBSYSTEMRELATIONLISTWINDOW")||
				Functions.IsInstanceOfUsual(this.oTabControl.CurrentPage,"TDBCOMPONENTRELATIONLISTWINDOW")
				)
			{
                TdbRelationListWindow oTarget = (TdbRelationListWindow)Usual.ToObject(this.oTabControl.CurrentPage);

                // A read-only relation list refuses the drop with the same cursor that every other
                // refusal path sets.
                if (oTarget.IsReadOnly)
                {
                    VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (__Psz)(void*)32648));
                    return Usual._NIL;
                }

                // only allow drop of TDBSYSTEM items
                unchecked
				{
					// Runs from 1 to the array length and reads index i-1; an empty array skips
					// the loop and reaches the accepting cursor.
					for(uint i=1;i<=Functions.ALen((__Array)aObjects);i++)
					{
						if(!Functions.IsInstanceOfUsual(((__Array)aObjects).__GetElement((int)i-1),"TDBSYSTEM"))
						{
							VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (__Psz)(void*)32648));
							return Usual._NIL;
						}
					}
				}

                // Every object passed the check, so the one cursor set only on the accepting path
                // is shown.
                VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (__Psz)(void*)32512));
				return Usual._NIL;
			}
			else
			{
				// Any other current page refuses the drop.
				VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (__Psz)(void*)32648));
			}

			return Usual._NIL;
		}
        /// <summary>
        /// A SAVE event reloads the heading for the current item, and every event, SAVE included,
        /// is then forwarded to the owner if the owner has a NOTIFY method.
        /// </summary>
        [ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
		public override Usual Notify(params Usual[] a)
		{
            Usual sEvent = default(Usual), uExtra = default(Usual);
            if (a != null && a.Length > 0)
            {
                sEvent = a[0];
                if (a.Length > 1)
                    uExtra = a[1];
            }

			if(sEvent == (Usual)new Symbol("SAVE"))
			{
				this.LoadHeading(this.oItem);
			}

			if(Functions.IsMethod(Usual.ToObject(this.Owner),"NOTIFY"))
			{
				Functions.Send(this.Owner,new Symbol("NOTIFY"),sEvent,uExtra);
			}
			
			return Usual._NIL;
		}
        [ClipperCallingConvention(new string[] { })]
        public virtual void ReloadSpesification(params Usual[] a)
        {

        }
        [ClipperCallingConvention(new string[] { })]
        public virtual void ReloadStandardComponentData(params Usual[] a)
        {

        }
        /// <summary>
        /// Keeps lIsReadOnly, the Save button and the tab pages in step; a call with the current
        /// value returns at once, so pages are told only about real changes.
        /// </summary>
        public override void SetReadOnly(bool lValue)
		{
			if(lValue == lIsReadOnly)
				return;
			
			lIsReadOnly = lValue;
			if(lValue)
			{
				oSaveButton.Disable();
			}
			else
			{
				oSaveButton.Enable();
			}
			
			unchecked
			{
				// Tab pages are counted from 1 to TabCount, and pages without a SETREADONLY method
				// are skipped.
				for(uint i=(uint)1;i<=(uint)this.oTabControl.TabCount;i++)
				{
					if(Functions.IsMethod(Usual.ToObject(this.oTabControl.GetTabPage((int)i)),"SETREADONLY"))
						Functions.Send(this.oTabControl.GetTabPage((int)i),new Symbol("SETREADONLY"),lValue);
				}
			}
		}
        /// <summary>
        /// Opens the log view for the loaded item with the wait cursor shown while the starter
        /// runs; with no item it does nothing.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowFullLog(params Usual[] a)
        {
            Torvoza.Galtenix.Classes.DBItem oItem = this.oItem;

            if (Functions.Empty(__Usual.op_Implicit(oItem)))
                return;

            Library.Functions.ShowWaitCursor();
            new LogViewWindowItemStarter().Start(this.oProject,"ENUM_LOG_VIEW_TYPE_MIDAFEN", oItem);
            Library.Functions.ShowNormalCursor();
        }
	}
