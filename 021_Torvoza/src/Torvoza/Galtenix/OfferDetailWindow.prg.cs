/*
 * Shows and edits one offer's details in a bound form, and moves its tender contact between the
 * offer and a contact picker. The constructor lays out bound elements through a DynamicGUIDrawer
 * but keeps the contact element unbound in oContactList, so Load and Save move that value by hand.
 * Load lets the base class fill the bound fields, then builds the picker's choices from the
 * supplier's contacts and selects the current tender contact. Save turns the chosen ID back into a
 * contact object before the base save runs.
 */
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using static VulcanVOGUIClasses.Functions;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using static Languages.Language;

namespace Torvoza.Galtenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferDetailWindow : Vo.ProjectLibrary.DBItemDetailWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as OfferTabWindow makes its DETAILS page: the offer's fields its Save writes,
		/// bound to its properties (labels as the offer export names them), and the tender contact list Load fills
		/// from the supplier's contacts and Save reads back.
		/// </summary>
		public OfferDetailWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oDrawer.Add(GetLang("LANG_NO"), oContainer.bind(__Usual.op_Implicit(new GUIElementNumeric(9, 0)), new __Symbol("VALUE"), new __Symbol("NO")));
			oDrawer.Add(GetLang("LANG_RECEIVED"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("ISODATETIMETEXT"), new __Symbol("RECEIVEDISODATETIMETEXT")));
			// The contact element is held in a field and not bound, because its value is an ID
			// that Load and Save translate to and from a SupplierContact.
			oContactList = new GUIElementComboBox();
			oDrawer.Add(GetLang("LANG_CONTACT_PERSON"), oContactList);
			oDrawer.Add(GetLang("LANG_OPENING_SUM"), oContainer.bind(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("OPENINGSUM")));
			oDrawer.Add(GetLang("LANG_COMMENT"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("OPENINGCOMMENT")));
			oDrawer.Add(GetLang("LANG_APPROVED_OFFER"), oContainer.bind(__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("CHECKED"), new __Symbol("OFFERAPPROVED")));
			oDrawer.Add(GetLang("LANG_APPROVED_OFFER") + " " + GetLang("LANG_COMMENT").ToLower(), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("OFFERAPPROVEDCOMMENT")));
			oDrawer.Add(GetLang("LANG_APPROVED_SUPPLIER"), oContainer.bind(__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("CHECKED"), new __Symbol("SUPPLIERAPPROVED")));
			oDrawer.Add(GetLang("LANG_APPROVED_SUPPLIER") + " " + GetLang("LANG_COMMENT").ToLower(), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIERAPPROVEDCOMMENT")));
			oDrawer.Add(GetLang("LANG_EVALUATION"), oContainer.bind(__Usual.op_Implicit(new GUIElementMultiLine()), new __Symbol("TEXTVALUE"), new __Symbol("EVALUATION")));
			// The drawer places the elements from the point 10 in from the left and 10 short of
			// the canvas height.
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
		}

		
		
		/// <summary>
		/// Element for the tender contact; its Control is either a ComboBox or a SingleLineEdit,
		/// and Load handles both.
		/// </summary>
		protected GUIElementComboBox oContactList
		
		
		
		
		;
		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			Offer oOffer;
			__Array aContacts;
			int i;
			ComboBox oCombo;
			SingleLineEdit oEdit;
			SupplierContact oContact;
			SupplierContact oTenderContact;
			// The base load runs first so the bound fields are filled; its result is returned
			// unchanged whatever the contact handling does.
			var lLoaded = base.Load(oItem,lForceReload);
			if (!Empty(__Usual.op_Implicit(( oItem ))))
			{
				oOffer = ( Offer )oItem;
				aContacts = oOffer.Supplier.Contacts;
				// Choice list of {display text, ID} pairs; the first entry has empty text and a
				// null ID so the picker can show no contact.
				__Array oContacts2 = new __Array( new @__Usual[0] );
				AAdd( oContacts2, (@__Usual)new __Array( new @__Usual[]{ "", (@__Usual)( (object)null ) } ) );
				oTenderContact = oOffer.TenderContact;
				// The runtime's array helpers count from 1, hence i - 1 for __GetElement.
				for (i = 1; i <= ALen( aContacts ); i++)
				{
					oContact = ( SupplierContact )__Usual.ToObject( aContacts.__GetElement( i - 1 ) );
					// A listed contact with the tender contact's ID takes its name from the
					// offer's own object. E.g. contacts A (ID 5) and B (ID 7) with tender contact
					// ID 7 give {"", null}, {A's name, 5}, {tender contact's name, 7}.
					if ((!Empty(__Usual.op_Implicit(( oTenderContact )))) && ((oContact).ID == (oTenderContact).ID))
					{
						oContact = oTenderContact ;
					}
					AAdd( oContacts2, (@__Usual)new __Array( new @__Usual[]{ (oContact).FirstName + " " + (oContact).LastName, (oContact).ID } ) );
				}
				if (IsInstanceOfUsual((@__Usual)( oContactList.Control ),"COMBOBOX"))
				{
					oCombo = ( ComboBox )oContactList.Control;
					((ListBox)(oCombo)).FillUsing( oContacts2 );
					if (!Empty(__Usual.op_Implicit(( oTenderContact ))))
					{
						// Selecting by value picks the entry whose ID matches; with no tender
						// contact the selection is left as FillUsing sets it.
						oCombo.Value = (oTenderContact).ID;
					}
				}
				else
				{
					// A non-combo control only shows the name text and offers no choice.
					oEdit = ( SingleLineEdit )oContactList.Control;
					if (oTenderContact != /*NIL*/null)
					{
						oEdit.Value = (oTenderContact).FirstName + " " + (oTenderContact).LastName;
					}
					else
					{
						oEdit.Value = (@__Usual)( (object)null );
					}
				}
				// Reset after the picker is filled, so that filling it during the load does not
				// mark the window as changed.
				lHasChanged = false ;
			}
			return lLoaded;
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{  })]
		public override bool Save(params @__Usual[] ptrArgs)
		{
			
			
			#pragma warning disable 219
			Offer oOffer = null;
			ComboBox oCombo = null;
			#pragma warning restore 219
			__Array aContacts;
			int nPos;
			SupplierContact oContact;
			oOffer = ( Offer )oItem;
			// Contact mapping runs only when an offer is loaded and something has changed;
			// base.Save runs in every case.
			if ((!Empty(__Usual.op_Implicit(( oOffer )))) && ( lHasChanged ))
			{
				oCombo = ( ComboBox )oContactList.Control;
				// An empty value, such as the blank first entry's null ID, clears the tender
				// contact.
				if (!Empty((@__Usual)( oCombo.Value )))
				{
					aContacts = oOffer.Supplier.Contacts;
					// ContactIdBlock compares each contact's Id with the combo's value; AScan
					// returns a 1-based position, hence nPos - 1.
					nPos = (int)AScan( (@__Usual)oOffer.Supplier.Contacts, (@__Usual)new ContactIdBlock( oCombo ) );
					oContact = ( SupplierContact )__Usual.ToObject( aContacts.__GetElement( nPos - 1 ) );
					oOffer.TenderContact=oContact;
				}
				else
				{
					oOffer.TenderContact = null;
				}
			}
			var lSaved = base.Save();
			return lSaved;
		}

		/// <summary>
		/// One-argument codeblock for AScan: true when the object's Id equals the combo box's
		/// current value, which is read on each evaluation.
		/// </summary>
		private sealed class ContactIdBlock : Codeblock
		{
			private ComboBox oCombo;

			internal ContactIdBlock(ComboBox oCombo) : base(1)
			{
				this.oCombo = oCombo;
			}

			public override @__Usual Eval(params @__Usual[] ptrArgs)
			{
				@__Usual x = Codeblock._BlockArg(ptrArgs, 0);
				return (@__Usual)( IVarGet( __Usual.ToObject( x ), "Id" ) == oCombo.Value );
			}
		}
	}
}
