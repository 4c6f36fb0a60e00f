/*
 * Lists the individual units of an offered article within a level item and lets the user edit,
 * delete or remove them. GetOccurrenceObjectsFromItem and RemoveIndividuals both pass oLevelItem,
 * which only the LevelItem setter assigns; IndividualSplitWindow.Load sets it before loading.
 * Properties opens a four-field dialog and, on result 1, writes the values back, saves and updates
 * the row. Delete and RemoveIndividuals call UpdateAggregated after changing data so the
 * aggregated side is reloaded.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Infrastructure.Preferences;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using PurchaseOccurrenceInRoomWindow = Torvoza.Galtenix.PurchaseOccurrenceInRoomWindow;

namespace galteNix
{
	public class IndividualWindow : PurchaseOccurrenceInRoomWindow
	{
		public IndividualWindow(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Command ids that MenuInit enables or disables alongside nRemoveMenuId.
		/// </summary>
		private const int IDM_PROPERTIES = 1151;
		private const int IDM_RELOCATE = 1153;

		protected LevelItem oLevelItem;
		protected int nRemoveMenuId;

		#region Delete
		[ClipperCallingConvention(new string[] { })]
		public override void Delete(params Usual[] a)
		{
			// The confirmation text is the delete warning followed by the quoted
			// remove-individuals menu label.
			this._Delete(Language.GetLang(@"LANG_CONFIRM_DELETE_INDIVIDUAL_WARNING") + " '" + Language.GetLang(@"LANG_REMOVE_INDIVIDUALS") + "'");
			// Reload data
			UpdateAggregated();
		}
		#endregion
		#region DoOpen
		public override void DoOpen(DBRecord oItem)
		{
			// Opening a row edits it through the same dialog as Properties.
			Properties(oItem);
		}
		#endregion
		#region Properties
		public override DBRecord Properties(DBRecord oItem)
		{
			string sCustomAltIdCaption = "";
			// Edits the current selection, not the oItem argument; with nothing selected it
			// returns null without a dialog.
			ArticleIndividual oSelItem = (ArticleIndividual)GetSelectedDBRecord();
			if (oSelItem == null)
			{
				return null;
			}
			var winDrawer = new DynamicGUIDrawer();
			GUIElement oGuiElement = new GUIElementText(new Dimension(200, 20));
			oGuiElement.DefaultVal = oSelItem.AlternativID;
			// A non-empty "alt-id-custom" preference replaces the default alternative-id caption.
			sCustomAltIdCaption = ((ProjectBase)this.oProject).AppData.GetPreferenceValue("alt-id-custom");
			winDrawer.Add((!VulcanRTFuncs.Functions.Empty(sCustomAltIdCaption) ? sCustomAltIdCaption : Language.GetLang("LANG_ALT_ID")) + ":", Vulcan.__Usual.op_Implicit(oGuiElement));

			oGuiElement = new GUIElementText(new Dimension(200, 20));
			oGuiElement.DefaultVal = oSelItem.SerialNo;
			winDrawer.Add(Language.GetLang("LANG_SERIAL_NO") + ":", Vulcan.__Usual.op_Implicit(oGuiElement));

			oGuiElement = new GUIElementText(new Dimension(200, 20));
			oGuiElement.DefaultVal = oSelItem.BarCode;
			winDrawer.Add(Language.GetLang("LANG_BARCODE") + ":", Vulcan.__Usual.op_Implicit(oGuiElement));

			oGuiElement = new GUIElementMultiLine(new Array(200, 8), 2);
			oGuiElement.DefaultVal = oSelItem.Note;
			winDrawer.Add(Language.GetLang("LANG_NOTE") + ":", Vulcan.__Usual.op_Implicit(oGuiElement));

			DynamicGUIDialog winDlg;
			winDlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_EDIT"), Vulcan.__Usual.op_Implicit(winDrawer));
			// TenderRights above 1 makes the dialog read-only, but it is still shown.
			if ((int)this.oProject.User.TenderRights > 1)
			{
				winDlg.SetReadOnly(true);
			}
			winDlg.Show();
			// Result 1 accepts the dialog; Values come back in the order fields were added: alt
			// id, serial number, barcode, note.
			if (winDlg.Result == 1)
			{
				{
					Array aValues;
					aValues = winDlg.Values;
					oSelItem.AlternativID = (string)aValues.__GetElement(0);
					oSelItem.SerialNo = (string)aValues.__GetElement(1);
					oSelItem.BarCode = (string)aValues.__GetElement(2);
					oSelItem.Note = (string)aValues.__GetElement(3);
					oSelItem.Save();
					// Redraws the edited row with its saved values.
					this._UpdateItem(oSelItem, new __Symbol("UPDATE"));
				}
			}
			return oSelItem;
		}
		#endregion
		#region GetOccurrenceObjectsFromItem
		public override Array GetOccurrenceObjectsFromItem(DBItem oItem)
		{
			// Non-OfferedArticle items get an empty array after the debug output.
			if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "OFFEREDARTICLE"))
			{
				Library.Functions.DebugOutput();
				return new Array(new Usual[0]);
			}
			// The base result is discarded; the rows come from the offered article's individuals
			// for oLevelItem.
			base.GetOccurrenceObjectsFromItem(oItem);
			{
				OfferedArticle oOA;
				oOA = (OfferedArticle)oItem;
				return oOA.Individuals(this.oLevelItem);
			}
		}
		#endregion
		#region MenuInit
		[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
		public override Usual MenuInit(params Usual[] a)
		{
			Usual oMenuInitEvent = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
			if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
			{
				_Menu oMenu;
				oMenu = (_Menu)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"));
				if (oMenu != null)
				{
					// Remove depends only on the list having rows, not on the selection;
					// Properties needs at least one selected row and Relocate exactly one.
					if (this.oListView.ItemCount > 0)
						oMenu.EnableItem(this.nRemoveMenuId);
					else
						oMenu.DisableItem(this.nRemoveMenuId);
					if (this.SelectedCount == 0)
					{
						oMenu.DisableItem(IDM_PROPERTIES);
					}
					else
					{
						oMenu.EnableItem(IDM_PROPERTIES);
					}
					if (this.SelectedCount == 1)
					{
						oMenu.EnableItem(IDM_RELOCATE);
					}
					else
					{
						oMenu.DisableItem(IDM_RELOCATE);
					}
				}
			}
			return Usual._NIL;
		}
		#endregion
		#region LevelItem
		public virtual LevelItem LevelItem
		{
			set {
				// The only assignment of oLevelItem shown, so the loading and removal methods
				// depend on it being set first.
				this.oLevelItem = value;
			}
		}
		#endregion
		#region RemoveIndividuals
		[ClipperCallingConvention(new string[] { })]
		public virtual void RemoveIndividuals(params Usual[] a)
		{
			// Here oItem is the offered article whose individuals are listed; a null item does
			// nothing.
			if (this.oItem != null)
			{
				if (Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_REMOVE_INDIVIDUAL"), (Window)this))
				{
					{
						OfferedArticle oOA;
						oOA = (OfferedArticle)this.oItem;
						// Refresh and UpdateAggregated run only when removal reports success;
						// otherwise the method returns with the list unchanged.
						if (oOA.RemoveIndividuals(this.oLevelItem))
						{
							Refresh();
							// Reload left side objects
							UpdateAggregated();
							return;
						}
					}
					return;
				}
			}
		}
		#endregion
	}
}
