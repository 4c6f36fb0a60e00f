/*
 * Shows one offered article in a four-pane window: the detail form, its price corrections, its
 * lifetime costs and its part-of articles, all loaded with the same article. Moving to another
 * article goes through FillDataSavingFirst, which asks QueryClose about unsaved edits in the
 * detail form and reloads every pane only when that returns true. Copy remembers the current
 * article and enables toolbar item 1261, which MenuCommand routes to Paste; Paste copies the
 * remembered article's fields into the detail form. MenuCommand runs save, copy and paste only for
 * users with write rights on tenders.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain;
using System;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using static VulcanVOGUIClasses.Functions;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using static Languages.Language;
using System.Runtime;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleDetailViewWindow : NextPrevSplitWindow, IVulcanDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, oOfferedArticle) as the offered-article lists' starter makes it: side by side the
		/// offered article's detail pane (its Resize keeps it 300 wide), its price corrections, its lifetime costs
		/// (hidden at Show) and the offered articles that are part of it, each loaded with the offered article the
		/// caller passes (FillDataSavingFirst).
		/// </summary>
		public OfferedArticleDetailViewWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Project)__Usual.ToObject(args[1]);
			// Four panes in one row; the pane numbers 1 to 4 given below match this layout.
			Layout = new Dimension(4, 1);
			oDetailWindow = new OfferedArticleDetailWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oDetailWindow), 1);
			oPriceCorrectionListWindow = new PriceCorrectionListWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oPriceCorrectionListWindow), 2);
			oLifetimeCostListWindow = new LifeTimeCostListWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oLifetimeCostListWindow), 3);
			oSubComponentsListWindow = new PartOfOfferedArticleListWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oSubComponentsListWindow), 4);
			// The constructor loads the third argument through the same path as navigation, so
			// QueryClose already runs here.
			FillDataSavingFirst(args[2]);
		}

		
		
		protected OfferedArticleDetailWindow oDetailWindow
		
		
		
		
		;
		
		
		protected PriceCorrectionListWindow oPriceCorrectionListWindow
		
		
		
		
		;
		
		
		protected LifeTimeCostListWindow oLifetimeCostListWindow
		
		
		
		
		;
		
		
		protected PartOfOfferedArticleListWindow oSubComponentsListWindow
		
		
		
		
		;
		
		
		/// <summary>
		/// Article remembered by Copy; Paste does nothing while it is empty.
		/// </summary>
		protected OfferedArticle oCopyItem
		
		
		
		
		;
		private EventHandler<int> eDialogClosingEvent;

		public override EventHandler<int> DialogClosingEvent
		{
			get
			{
				return eDialogClosingEvent;
			}
			set
			{
				eDialogClosingEvent = value;
			}
		}

		

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{ "oE" })]
		public override @__Usual QueryClose(params @__Usual[] ptrArgs)
		{
			var oE=ptrArgs.Length > 0 ? ptrArgs[0] : default(@__Usual);
			bool RetVal = false;
			int i = 0;
			OfferedArticle oOA;
			// The base result is the default answer; only the unsaved-changes prompt can override
			// it.
			RetVal = base.QueryClose(oE);
			oOA = ( OfferedArticle )oDetailWindow.Item;
			//Check if Offer is saved
			if (oDetailWindow.HasChanged)
			{
				i = YesNoCancelBox( GetLang( "LANG_DATA_CHANGED_CAPTION" ), GetLang( "LANG_DATA_CHANGED_DESC" ), this );
				if (i == 1)//Yes
				{
					// On result 1 the form is saved. If the article then still lacks a model
					// number or price, a second confirmation follows, and refusing it returns
					// false.
					oDetailWindow.Save();
					if ((!Empty(__Usual.op_Implicit(( oOA ))))&&((Empty( oOA.ModelNo ))||(Empty( oOA.Price ))))
					{
						if (!YesNoBox( GetLang( "LANG_CONFIRM" ), GetLang( "LANG_MISSING_NO_OR_PRICE" ), this ))
						{
							return false;
						}
					}
				}
				else if (i == 3)
				{
					// A result of 3 refuses the close; any other result besides 1 keeps the base
					// answer.
					RetVal = false;
				}
			}
			return RetVal;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{ "sEvent","oItem" })]
		public override @__Usual Notify(params @__Usual[] ptrArgs)
		{
			var sEvent=ptrArgs.Length > 0 ? ptrArgs[0] : default(@__Usual);
			var oItem=ptrArgs.Length > 1 ? ptrArgs[1] : default(@__Usual);
			// The owner is notified first, and only when it has a Notify method; the detail form
			// is then always notified.
			if ((IsMethod(__Usual.ToObject(this.Owner),"NOTIFY")))
			{
				Send(this.Owner,(@__Usual)new __Symbol("NOTIFY"),sEvent,oItem);
			}
			oDetailWindow.Notify(sEvent,oItem);
			return @__Usual._NIL;
		}
		public override void Focus()
		{
			this.SetFocus();
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Copy(params @__Usual[] ptrArgs)
		{
			oCopyItem = ( OfferedArticle )oDetailWindow.Item;
			Send(((Vulcan.VO.ChildAppWindow)this).ToolBar,"EnableItem",1261);
		}
		
		
		public override IntPtr GetHandle()
		{
			return base.GetHandle();
		}

		public override string GetCaption()
		{
			return (string)this.Caption;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public override @__Usual Destroy(params @__Usual[] ptrArgs)
		{
			// Listeners receive 0 before the base teardown runs.
			if (this.eDialogClosingEvent != null)
			{
				this.eDialogClosingEvent.Invoke(this, 0);
			}
			var oResult = base.Destroy();
			return oResult;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public override void EnableAccelerators(params @__Usual[] ptrArgs)
		{
			this.Accelerator=new _Accelerator(((int)(12)));
		}
		public override bool FillDataSavingFirst(@__Usual xin)
		{
			OfferedArticle oOA;
			oOA = ( OfferedArticle )__Usual.ToObject( xin );
			// Unsaved changes are handled before navigating. Returning false stops the
			// navigation when the close is refused.
			if (( (bool)QueryClose() ))
			{
				// The detail load is not forced; all four panes get the same article before the
				// toolbar items are updated.
				oDetailWindow.Load( oOA, false );
				oPriceCorrectionListWindow.Load(oOA);
				oLifetimeCostListWindow.Load(oOA);
				oSubComponentsListWindow.Load(oOA);
				DisableEnableToolBarItems();
				return true;
			}
			return false;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Paste(params @__Usual[] ptrArgs)
		{
			if (!Empty(__Usual.op_Implicit(( oCopyItem ))))
			{
				oDetailWindow.Paste(oCopyItem);
			}
		}

        public override ListWindowCommon ListWindow
        {
            set
            {
				base.ListWindow = value;
				// Passes the list on to the detail form so that its UPDATE handling can refresh
				// the article's row; the cast throws if the value is not a
				// DBRecordListWindowCommon.
				oDetailWindow.oListWindow = (DBRecordListWindowCommon)value;
            }
        }
		
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{ "oEvent" })]
		public override @__Usual MenuCommand(params @__Usual[] ptrArgs)
		{
			
			
			@__Usual oEvent=ptrArgs.Length > 0 ? ptrArgs[0] : default(@__Usual);
			@__Usual RetVal;
			// Without write rights the three commands are skipped, but every command still reaches
			// the base MenuCommand.
			if ((oProject.User.TenderRights == PermissionLevel.Write))
			{
				if (IVarGet(__Usual.ToObject( oEvent ),"ItemId") == (@__Usual)1259)
				{
					Save();
				}
				else if (IVarGet(__Usual.ToObject( oEvent ),"ItemId") == (@__Usual)1260)
				{
					Copy();
				}
				else if (IVarGet(__Usual.ToObject( oEvent ),"ItemId") == (@__Usual)1261)
				{
					Paste();
				}
			}
			RetVal = base.MenuCommand(oEvent);
			return RetVal;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void Save(params @__Usual[] ptrArgs)
		{
			oDetailWindow.Save();
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public override @__Usual Show(params @__Usual[] ptrArgs)
		{
			base.Show();
			oDetailWindow.SetFocus();
			// Pane 3 (lifetime costs) is hidden after the base Show and after focus moves to the
			// detail form.
			this.HidePane(3);
			return @__Usual._NIL;
		}
	}
}
