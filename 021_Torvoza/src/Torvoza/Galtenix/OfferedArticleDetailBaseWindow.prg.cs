/*
 * Edits one offered article in a form bound to its properties and keeps related windows in step
 * after each save. Save calls the base save and, when it succeeds, sends itself an UPDATE
 * notification. Notify then saves the container again, recomputes prices when the notifying item
 * is a price correction, reloads the container, refreshes the article's row in oListWindow without
 * moving focus, and clears lHasChanged. ChooseManufacturer and ClearChooseManufacturer write the
 * manufacturer ID and name on the item directly and reload only the manufacturer-name element.
 */
using Torvoza.Galtenix.Classes;
using System.ComponentModel;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using static VulcanVOGUIClasses.Functions;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleDetailBaseWindow : Vo.ProjectLibrary.DBItemDetailWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the offered article's view and specification windows make their detail pane:
		/// the tender article's number and name (shown only), the offered article's own fields (those
		/// OfferedArticleDetailWindow's Paste copies), its manufacturer (chosen and cleared through ChooseManufacturer)
		/// and the number of the article it is an alternative to (editable only for an alternative, Load), and, unless
		/// the pane shows no prices, its price and currency and the corrected price (shown only), bound to the item its
		/// Load gives.
		/// </summary>
		public OfferedArticleDetailBaseWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(Languages.Language.GetLang("LANG_ARTICLE_NO"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("TENDERARTICLENUMBER")));
			oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("TENDERARTICLENAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("MODELNO")));
			oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_MODEL"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("MODELNAME")));
			oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURE"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FABRICATE")));
			oGEManufacturer = new GUIElementButton("ChooseManufacturer", 1);
			// The manufacturer name is bound read-only, so it changes only through the item, which
			// ChooseManufacturer and ClearChooseManufacturer write.
			oDrawer.Add(Languages.Language.GetLang("LANG_MANUFACTURER"), oContainer.bindOnlyRead(__Usual.op_Implicit(oGEManufacturer), new __Symbol("TEXTVALUE"), new __Symbol("MANUFACTURERNAME")));
			oAlternativeTo = new GUIElementText();
			oDrawer.Add(Languages.Language.GetLang("LANG_ALTERNATIVE_TO_NO"), oContainer.bind(__Usual.op_Implicit(oAlternativeTo), new __Symbol("TEXTVALUE"), new __Symbol("ALTERNATIVETONO")));
			// The check is by class name, so instances of the class named
			// OFFEREDARTICLESPESIFICATIONDETAILNOPRICEWINDOW, or of its subclasses, get no price,
			// currency or corrected-price elements.
			if (!IsInstanceOf(this, "OFFEREDARTICLESPESIFICATIONDETAILNOPRICEWINDOW"))
			{
				oDrawer.Add(Languages.Language.GetLang("LANG_UNIT_PRICE"), oContainer.bind(__Usual.op_Implicit(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new Vo.Library.priceFieldSpec())), new __Symbol("VALUE"), new __Symbol("PRICE")));
				// The currency choices come from the project's application data.
				oDrawer.Add(Languages.Language.GetLang("LANG_CURRENCY"), oContainer.bind(__Usual.op_Implicit(new GUIElementComboBox(oProject.VOAppData.Currencies, 4)), new __Symbol("TEXTVALUE"), new __Symbol("CURRENCY")));
				oDrawer.Add(Languages.Language.GetLang("LANG_CORRECTED_UNIT_PRICE"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new Vo.Library.priceFieldSpec())), new __Symbol("VALUE"), new __Symbol("CORRECTEDPRICE")));
			}
			oDrawer.Add(Languages.Language.GetLang("LANG_COMMENT"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT")));
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
		}

		
		
		protected GUIElement oAlternativeTo
		
		
		
		
		;
		protected GUIElementButton oGEManufacturer
		
		
		
		
		;
		
		
		/// <summary>
		/// Set by the view window's ListWindow setter; Notify uses it to refresh the article's row,
		/// and skips that step while it is empty.
		/// </summary>
		public DBRecordListWindowCommon oListWindow
		
		
		
		
		;
		
		public override bool Load(DBRecord oItem,bool lForceReload)
		{
			// Returns true whatever base.Load returns.
			base.Load(oItem,lForceReload);
			OfferedArticle oOA;
			oOA = ( OfferedArticle )oItem;
			// Only an alternative (an article with a non-empty AlternativeToId) may edit the
			// alternative-to number; an ID of 0 counts as empty.
			if ((!Empty((@__Usual)( oOA.AlternativeToId ))))
			{
				oAlternativeTo.Control.ReadOnly=false;
			}
			else
			{
				oAlternativeTo.Control.ReadOnly=true;
			}
			return true;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void ChooseManufacturer(params @__Usual[] ptrArgs)
		{
			
			
			SelectSupplierDialog oDlg = null;
			SQLQuery oSql = null;
			int nId;
			// Reads all suppliers, sorted by name, as name and ID pairs for the selection dialog;
			// if the query fails, no dialog is shown and nothing changes.
			oSql = new SQLQuery( oProject.Connection, "SELECT s.name, s.supplier_id FROM supplier s ORDER BY s.name", new __Array( new @__Usual[0] ) );
			if (!(oSql.Success))
			{
				return ;
			}
			oDlg = new SelectSupplierDialog( this.Owner, Vulcan.__Usual.op_Implicit(( oProject )) );
			oDlg.FillListView( oSql );
			oDlg.Show( 3 );
			// The query is closed only after the dialog has been filled from it and shown.
			oSql.Close();
			if (oDlg.Result == (@__Usual)1)
			{
				nId = oDlg.GetSelectedId();
				// A zero or empty ID leaves the item's manufacturer as it was.
				if (!Empty((@__Usual)( nId )))
				{
					((OfferedArticle) oItem).ManufacturerId = nId;
					((OfferedArticle) oItem).ManufacturerName = oDlg.GetSelectedName();
				}
			}
			// Reloads just the manufacturer name from the item, in every outcome, including when
			// the dialog is not accepted.
			oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{ "sEvent","oItem" })]
		public override @__Usual Notify(params @__Usual[] ptrArgs)
		{
			var sEvent=ptrArgs.Length > 0 ? ptrArgs[0] : default(@__Usual);
			var oItem=ptrArgs.Length > 1 ? ptrArgs[1] : default(@__Usual);
			// Only UPDATE is handled; any other event is ignored and NIL is returned.
			if (sEvent == (@__Usual)new __Symbol("UPDATE"))
			{
				// Saving the container first writes the form's values to the item before prices
				// are recomputed, and the reload afterwards shows what UpdatePrices changed.
				oContainer.Save();
				if (!Empty( oItem)&&IsInstanceOf(__Usual.ToObject( oItem ),"PRICECORRECTION"))
				{
					//Price was changed
					//Update dependant things aswell
					( (OfferedArticle)this.oItem ).UpdatePrices();
				}
				oContainer.Load();
				// this.oItem is the loaded record, while the parameter oItem is the object that
				// sent the notification.
				if ((!Empty((@__Usual)( oListWindow )))&&(!Empty(Vulcan.__Usual.op_Implicit(( this.oItem )))))
				{
					oListWindow._UpdateItem(this.oItem,new __Symbol("NOFOCUS"));
				}
				lHasChanged = false;
			}
			return @__Usual._NIL;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public virtual void ClearChooseManufacturer(params @__Usual[] ptrArgs)
		{
			((OfferedArticle) oItem).ManufacturerId = 0;
			((OfferedArticle) oItem).ManufacturerName = "";
			oContainer.ReLoadProperty(new __Symbol("MANUFACTURERNAME"));
		}
		
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public override bool Save(params @__Usual[] ptrArgs)
		{
			
			
			if (base.Save())
			{
				// A successful save notifies with no item, so UpdatePrices does not run on this
				// path.
				Notify((@__Usual)new __Symbol("UPDATE"));
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
