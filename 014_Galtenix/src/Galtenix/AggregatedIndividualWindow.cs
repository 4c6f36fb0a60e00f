/*
 * Shows aggregated purchase occurrences in a list view and lets the user generate or remove
 * individual units for the selected row's offered article. The constructor builds a context menu
 * with two entries and keeps their ids. MenuInit uses those ids to enable both entries only when
 * exactly one row is selected. GenerateIndividuals and RemoveIndividuals each ask a yes/no
 * question, cast the selected record's Item to OfferedArticle, act on it for the window's level
 * item, then Refresh. Delete is overridden with an empty body, so deleting from this pane has no
 * effect.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Language;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using PurchaseArticleOccurrenceWindow = Torvoza.Galtenix.PurchaseArticleOccurrenceWindow;

namespace galteNix
{
	public class AggregatedIndividualWindow : PurchaseArticleOccurrenceWindow
	{
		/// <summary>
		/// Ids returned by ContextMenu.AddItem in the constructor; MenuInit passes them back to
		/// enable or disable the two entries.
		/// </summary>
		protected int nGenerateMenuId;
		protected int nRemoveMenuId;
		#region Delete
		[ClipperCallingConvention(new string[] { })]
		public override void Delete(params Usual[] a)
		{
		}
		#endregion
		#region GenerateIndividuals
		[ClipperCallingConvention(new string[] { })]
		public virtual void GenerateIndividuals(params Usual[] a)
		{
			OfferedArticle oOA;
			{
				PurchaseOccurrenceAccumulated oItem;
				// The cast assumes every row is a PurchaseOccurrenceAccumulated; with no selection
				// the method returns without asking anything.
				oItem = (PurchaseOccurrenceAccumulated)GetSelectedDBRecord();
				if (oItem != null)
				{
					if (Library.Functions.YesNoBox(Language.GetLang(@"LANG_INDIVIDUAL"), Language.GetLang(@"LANG_GENERATE_INDIVIDUAL"), (Window)this))
					{
						oOA = (OfferedArticle)oItem.Item;
						// The local oItem shadows the field, so this.oItem here is the window's
						// own item, which scopes the created individuals, not the selected row.
						oOA.CreateIndividuals((LevelItem)this.oItem);
						// Reloads the list so the selected row reflects the new individuals.
						Refresh();
						return;
					}
				}
			}
		}
		#endregion
		#region GetOverlayImageIndex
		public override int GetOverlayImageIndex(DBRecord oItem)
		{
			// Returning 0 gives every row the same overlay index.
			return 0;
		}
		#endregion
		#region AggregatedIndividualWindow
		public AggregatedIndividualWindow(Usual oOwner, Usual oProject, Domain.EquipmentListType oListType) : base(oOwner, oProject, Usual._NIL, Usual._NIL, Vulcan.__Usual.op_Implicit(oListType))
		{
			ContextMenu oContextMenu;
			oContextMenu = new ContextMenu(new Array(new Usual[0]), Vulcan.__Usual.op_Implicit(this.oProject), 4, 1);
			// Entries are named by symbols matching GenerateIndividuals and RemoveIndividuals; the
			// returned ids are what MenuInit later toggles.
			this.nGenerateMenuId = oContextMenu.AddItem(Language.GetLang("LANG_GENERATE_INDIVIDUALS"), new __Symbol("GENERATEINDIVIDUALS"), 1, false);
			this.nRemoveMenuId = oContextMenu.AddItem(Language.GetLang("LANG_REMOVE_INDIVIDUALS"), new __Symbol("REMOVEINDIVIDUALS"), 1, false);
			this.oListView.ContextMenu = oContextMenu;
		}
		#endregion
		#region MenuInit
		[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
		public override Usual MenuInit(params Usual[] a)
		{
			// Takes the first Clipper-style argument, or NIL when none was passed, so an empty
			// call skips all menu work.
			Usual oMenuInitEvent = (a != null && a.Length > 0) ? a[0] : Usual._NIL;
			if (!VulcanRTFuncs.Functions.Empty(oMenuInitEvent))
			{
				_Menu oMenu;
				oMenu = (_Menu)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"));
				if (oMenu != null)
				{
					// Both actions read a single selected record, so with zero or several rows
					// selected both entries are disabled.
					if (this.SelectedCount == 1)
					{
						oMenu.EnableItem(this.nGenerateMenuId);
						oMenu.EnableItem(this.nRemoveMenuId);
					}
					else
					{
						oMenu.DisableItem(this.nGenerateMenuId);
						oMenu.DisableItem(this.nRemoveMenuId);
					}
				}
			}
			return Usual._NIL;
		}
		#endregion
		#region RemoveIndividuals
		[ClipperCallingConvention(new string[] { })]
		public virtual void RemoveIndividuals(params Usual[] a)
		{
			OfferedArticle oOA;
			{
				PurchaseOccurrenceAccumulated oItem;
				oItem = (PurchaseOccurrenceAccumulated)GetSelectedDBRecord();
				if (oItem != null)
				{
					if (Library.Functions.YesNoBox(Language.GetLang("LANG_INDIVIDUAL"), Language.GetLang("LANG_REMOVE_INDIVIDUAL"), (Window)this))
					{
						oOA = (OfferedArticle)oItem.Item;
						// As in GenerateIndividuals, this.oItem is the window's level item, not
						// the selected row held in the local variable.
						oOA.RemoveIndividuals((LevelItem)this.oItem);
						Refresh();
						return;
					}
				}
			}
		}
		#endregion
	}
}
