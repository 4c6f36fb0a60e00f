/*
 * Gives read-only, display-ready values for a room article occurrence that has model elements
 * attached. Each Article... accessor forwards to the wrapped article and returns "", false or 0
 * when there is none. Each Room... accessor does the same for the room it occurs in. The element
 * array is set from outside through IfcElements, and NoDrawn counts its entries.
 */
using System.Runtime.InteropServices;

using Vulcan;

using VulcanRTFuncs;
using Vo.Library;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// The IfcRoomArticleOccurrence class.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class IfcRoomArticleOccurrence : global::Torvoza.Galtenix.Classes.RoomArticleOccurrence {
		
		/// <summary>
		/// Stays null until a caller assigns it through IfcElements.
		/// </summary>
		protected Vulcan.__Array aIfcElements = null;
		
		public IfcRoomArticleOccurrence(global::Torvoza.Galtenix.Classes.DBItem oItem, global::Torvoza.Galtenix.Classes.DBItem oOccursIn, global::Domain.EquipmentListType oListType, global::Torvoza.Galtenix.Classes.Project oProject) : 
				base(oItem, oOccursIn, oListType, oProject) {
		}
		
		public virtual string ArticleBipText {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.BIPText);
				}
				return "";
			}
		}
		
		public virtual string ArticlePriceReference {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.PriceReference);
				}
				return "";
			}
		}
		
		public virtual string ArticleToBeDrawnText {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.ToBeDrawnText);
				}
				return "";
			}
		}

		public virtual string RoomProjectName {
			get {
				// This casts to Room, which is narrower than the AbstractRoom returned by the Room
				// property. An occurrence in another kind of room throws here.
				if (!(Functions.Empty(__Usual.op_Implicit((oOccursIn))))) {
					// CAST
					global::Torvoza.Galtenix.Classes.Room oRoom = (global::Torvoza.Galtenix.Classes.Room)oOccursIn;
					return (string)(oRoom.ProjectName);
				}
				return "";
			}
		}
		
		public virtual bool ArticleToBeDrawn {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return this.Article.ToBeDrawn;
				}
				return false;
			}
		}
		
		public virtual string ArticleBudgetGroup {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.BudgetGroup);
				}
				return "";
			}
		}
		
		public virtual string ArticleName {
			get {
				// The check is on oItem, not on Article, so an item that is not an article still
				// yields its name.
				if (!(Functions.Empty(__Usual.op_Implicit((this.oItem))))) {
					return (string)this.oItem.Name;
				}
				return "";
			}
		}
		
		public virtual Vulcan.__VOFloat ArticlePrice {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (Vulcan.__VOFloat)(Vulcan.__VOFloat)(this.Article.Price);
				}
				// With no article the price is 0 as a float, so sums over a list need no null
				// checks.
				return (Vulcan.__VOFloat)(Vulcan.__VOFloat)(0f);
			}
		}
		
		public virtual string ArticleBimID {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.BimID);
				}
				return "";
			}
		}
		
		public virtual string ArticleResponsibility {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					return (string)(this.Article.Responsibility);
				}
				return "";
			}
		}
		
		public virtual Vulcan.__Array IfcElements {
			set {
				this.aIfcElements = value;
			}
			get {
				return (Vulcan.__Array)(this.aIfcElements);
			}
		}
		
		public virtual int NoDrawn {
			get {
				// The count comes from ALen over the array stored by IfcElements.
				return (int)Functions.ALen(this.aIfcElements);
			}
		}
		
		public virtual string RoomFunctionNumber {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.oOccursIn))))) {
					// The emptiness check is on oOccursIn, but the value is read through the Room
					// property's AbstractRoom cast.
					return (string)(this.Room.RoomFunctionNumber);
				}
				return "";
			}
		}
		
		public virtual string RoomName {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.oOccursIn))))) {
					return (string)this.Room.Name;
				}
				return "";
			}
		}
	}
}
