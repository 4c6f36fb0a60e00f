/*
 * Shows article occurrences in a record list window and lets the owner window take over most
 * list-view behaviour. Each event handler first checks by name whether the owner has a matching
 * method and forwards the event to it; otherwise it falls back to a local default or does nothing.
 * An update for an Article is passed on to every listed occurrence that refers to that article.
 * Menu commands can open an existing-article dialog or ask the owner to switch articles, and the
 * event always reaches the base MenuCommand afterwards.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using ExistingArticleTabWindowWrapper = Vo.ExistingArticleTabWindowWrapper;

namespace eGaltenix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OccurrenceListWindow : DBRecordListWindow2
	{
		// VO's Init(owner, project), as the room equipment windows create it.
		public OccurrenceListWindow(params Vulcan.__Usual[] args) : base(args) { }


protected Vulcan.VO.Font ptrFont;

		/// <summary>
		/// An ARTICLE is never a row itself, so its update is redirected to each ArticleOccurrence
		/// row holding that same article instance. If three rows share the article,
		/// base._UpdateItem runs three times; if none do, nothing is updated. Any other record goes
		/// straight to the base.
		/// </summary>
		public override void _UpdateItem(Torvoza.Galtenix.Classes.DBRecord oItem, Vulcan.__Symbol sAction )
		{
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( Vulcan.__Usual.op_Implicit( oItem ), "ARTICLE" ) )
			{
				// The loop counts from 1 in VO style, while __GetElement is 0-based, hence nI - 1.
				// An empty aItems gives upB 0 and the loop is skipped.
				uint upB = (uint)VulcanRTFuncs.Functions.ALen( this.aItems );
				for (uint nI = 1; nI <= upB; nI++) {
                    if ( VulcanRTFuncs.Functions.IsInstanceOf( Vulcan.__Usual.ToObject( this.aItems.__GetElement( ( int ) ( nI - 1 ) ) ), "ARTICLEOCCURRENCE" ) )
					{
						ArticleOccurrence oOccurrence = (ArticleOccurrence)( Vulcan.__Usual.ToObject( this.aItems.__GetElement( ( int ) ( nI - 1 ) ) ) );
						// The casts to object make this a reference comparison, so an equal but
						// separate Article instance does not match.
						if ( (object)oOccurrence.Article == (object)oItem )
						{
							base._UpdateItem( oOccurrence, sAction) ;
						}
					}
				}
			}
			else
			{
				base._UpdateItem( oItem, sAction) ;
			}
		}
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public override void Delete(params Vulcan.__Usual[] a)
		{

			return ;
		}

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oListViewMouseEvent"})]
		public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
		{
			// Nothing happens on double-click unless the owner defines EditOccurrence.
			if ( VulcanRTFuncs.Functions.IsMethod( Vulcan.__Usual.ToObject( this.Owner ), "EDITOCCURRENCE" ) )
			{
				VulcanRTFuncs.Functions.__InternalSend( this.Owner, "EditOccurrence") ;
			}

			return Vulcan.__Usual._NIL;
		}

		/// <summary>
		/// The owner's GetImageIndex takes priority. Otherwise a StatusIconIndex of 2 or more is
		/// returned as is, 1 marks an occurrence with a non-empty Comment, and 99 covers the rest.
		/// For example, index 0 with comment "x" gives 1, and index 3 gives 3.
		/// </summary>
		public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			if ( VulcanRTFuncs.Functions.IsMethod( Vulcan.__Usual.ToObject( this.Owner ), "GETIMAGEINDEX" ) )
			{
				return (int) VulcanRTFuncs.Functions.__InternalSend( this.Owner, "GetImageIndex", Vulcan.__Usual.op_Implicit( oItem )) ;
			}
			else
			{
				// This cast throws an InvalidCastException if the list ever holds a record that is
				// not an ArticleOccurrence.
				ArticleOccurrence oOcc = (ArticleOccurrence)oItem;
				if ( ((Occurrence)oOcc).StatusIconIndex >= 2 )
				{
					return ((Occurrence)oOcc).StatusIconIndex ;
				}
				else
				{
					// IsAccess is tested first so that IVarGet only reads Comment when the
					// occurrence exposes that access.
					if ( VulcanRTFuncs.Functions.IsAccess( oOcc, "Comment" ) && !VulcanRTFuncs.Functions.Empty( VulcanRTFuncs.Functions.IVarGet( oOcc, "Comment" ) ) )
					{
						return 1 ;
					}
					else
					{
						return 99 ;
					}
				}
			}
		}

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oEvent"})]
		public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual oEvent = default(Vulcan.__Usual);
			// Clipper-style arguments arrive as an array, and a missing argument leaves oEvent as
			// the default NIL.
			if ( a != null && a.Length > 0)
			{
				oEvent = a[0];
			}


			if ( VulcanRTFuncs.Functions.IsMethod( Vulcan.__Usual.ToObject( this.Owner ), "LISTVIEWSELECTIONCHANGED" ) )
			{
				VulcanRTFuncs.Functions.__InternalSend( this.Owner, "ListViewSelectionChanged", oEvent) ;
			}

			return Vulcan.__Usual._NIL;
		}

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oME"})]
		public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual oME = default(Vulcan.__Usual);
			if ( a != null && a.Length > 0)
			{
				oME = a[0];
			}


			// The menu is forwarded to the owner's DoMenuInit only when the event's Menu is a
			// _MENU instance.
			if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oME ), "Menu" ), "_MENU" ) )
			{
				if ( VulcanRTFuncs.Functions.IsMethod( Vulcan.__Usual.ToObject( this.Owner ), "DOMENUINIT" ) )
				{
					VulcanRTFuncs.Functions.__InternalSend( this.Owner, "DoMenuInit", VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oME ), "Menu" )) ;
				}
			}


			return Vulcan.__Usual._NIL;
		}

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oItem", "cDefaultName"})]
		public override Vulcan.__Usual GetListItemDesc(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual oItem = default(Vulcan.__Usual);
			Vulcan.__Usual cDefaultName = default(Vulcan.__Usual);
			if ( a != null && a.Length > 0)
			{
				oItem = a[0];
				if ( a.Length > 1)
				{
					cDefaultName = a[1];
				}
			}


			// An empty item yields NIL. Otherwise the owner's DOGETLISTITEMDESC decides. Failing
			// that, the description is the article number paired with the article, or cDefaultName
			// with a null value when the occurrence has no article.
			ArticleOccurrence oOcc = (ArticleOccurrence)Vulcan.__Usual.ToObject( oItem );
			if ( VulcanRTFuncs.Functions.Empty( Vulcan.__Usual.op_Implicit( oOcc ) ) )
			{
				return Vulcan.__Usual._NIL ;
			}
			else
			{
				if ( VulcanRTFuncs.Functions.IsMethod( Vulcan.__Usual.ToObject( this.Owner ), "DOGETLISTITEMDESC" ) )
				{
					return VulcanRTFuncs.Functions.Send( this.Owner, (Vulcan.__Usual)new Vulcan.__Symbol( "DOGETLISTITEMDESC"), Vulcan.__Usual.op_Implicit( oOcc ), cDefaultName) ;
				}
				else
				{
					if ( VulcanRTFuncs.Functions.Empty( Vulcan.__Usual.op_Implicit( oOcc.Article ) ) )
					{
						return Vulcan.__Usual.op_Implicit( new Torvoza.Galtenix.Classes.DBRecordListItemDesc(cDefaultName, Vulcan.__Usual.op_Implicit( (object)null )) ) ;
					}
					else
					{
						return Vulcan.__Usual.op_Implicit( new Torvoza.Galtenix.Classes.DBRecordListItemDesc((Vulcan.__Usual)oOcc.Article.ArticleNumber, Vulcan.__Usual.op_Implicit( oOcc.Article )) ) ;
					}
				}
			}
		}

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oEvent"})]
		public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] a)
		{
			Vulcan.__Usual oEvent = default(Vulcan.__Usual);
			if ( a != null && a.Length > 0)
			{
				oEvent = a[0];
			}


			// This branch needs both an item id above 20000 and the OPENEXISTINGARTICLE name
			// symbol. The hyperlabel's Cargo is handed to the dialog, and the wait cursor covers
			// only the dialog's construction. Control then falls through to the checks below.
			if ( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oEvent ), "ItemId" ) > (Vulcan.__Usual)20000 && VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oEvent ), "HyperLabel" ) ), "NameSym" ) == (Vulcan.__Usual)new Vulcan.__Symbol( "OPENEXISTINGARTICLE") )
			{
				HyperLabelWithCargo oHyp = (HyperLabelWithCargo)( Vulcan.__Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oEvent ), "HyperLabel" ) ) );
				Library.Functions.ShowWaitCursor() ;
				ExistingArticleTabWindowWrapper oDlg = ( ExistingArticleTabWindowWrapper ) ( new ExistingArticleTabWindowWrapper( Vulcan.__Usual.op_Implicit( this.oProject.ShellWindow ), Vulcan.__Usual.op_Implicit( this.oProject ), oHyp.Cargo, (Vulcan.__Usual)false ) ) ;
				Library.Functions.ShowNormalCursor() ;
				oDlg.Show() ;
			}


			if ( !VulcanRTFuncs.Functions.Empty( oEvent ) )
			{
				if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oEvent ), "HyperLabel" ), "HYPERLABELWITHCARGO" ) )
				{
					HyperLabelWithCargo oHyp = (HyperLabelWithCargo)( Vulcan.__Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( Vulcan.__Usual.ToObject( oEvent ), "HyperLabel" ) ) );
					if ( ((Vulcan.VO.HyperLabel)oHyp).NameSym == (Vulcan.__Usual)new Vulcan.__Symbol( "SWITCHARTICLEWITH") )
					{
						// A switch is requested only when the cargo is an ARTICLE; any other cargo
						// is ignored.
						if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( oHyp.Cargo, "ARTICLE" ) )
						{
							Article oA = (Article)( Vulcan.__Usual.ToObject( oHyp.Cargo ) );
							VulcanRTFuncs.Functions.__InternalSend( this.Owner, "DoSwitchArticleWith", Vulcan.__Usual.op_Implicit( oA )) ;
						}
					}
				}
			}


			// The base handler receives every event, including ones already handled above.
			return base.MenuCommand(oEvent) ;
		}

		
	}
}
