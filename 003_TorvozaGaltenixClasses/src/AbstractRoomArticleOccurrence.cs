/*
 * Keeps per-room data for an article occurrence on top of ArticleOccurrence: priority, owner,
 * comment, a local status text, and flags for standard-room origin and sub-article display. The
 * Owner, Priority and Comment setters set lHasChanged only when the new value differs from the
 * stored one. ArticleNumber, Name and GetArticleAttribute read from the wrapped item and return an
 * empty string when it is missing or is not an article. Load in this class reads nothing from the
 * query and returns false.
 */
using System.Runtime.InteropServices;

using Vulcan;

using VulcanRTFuncs;
using Vo.Library;


using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// The AbstractRoomArticleOccurrence class.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class AbstractRoomArticleOccurrence : global::Torvoza.Galtenix.Classes.ArticleOccurrence {
		
		protected string cPriority = "";
		
		protected string cOwner = "";
		
		protected string cComment = "";
		
		protected string cStatus = "";
		
		protected string cClassificationNumber = "";
		
		protected bool lFromStandardRoom = false;
		
		protected bool lSubArticle = false;
		
		private string __OrderString = "";
		
		public AbstractRoomArticleOccurrence(global::Torvoza.Galtenix.Classes.DBItem oItem, global::Torvoza.Galtenix.Classes.DBItem oOccursIn, global::Domain.EquipmentListType oListType, global::Torvoza.Galtenix.Classes.Project oProject) : 
				base(oItem, oOccursIn, oListType, oProject) {
			// The constructor gives priority "0", unlike the field initializer's empty string. It
			// also resets nID and lToTender, which the base constructor may already have set.
			this.cPriority = "0";
			this.cOwner = "";
			this.cComment = "";
			this.nID = 0;
			this.lFromStandardRoom = false;
			this.lSubArticle = false;
			this.lToTender = false;
		}
		
		public virtual string ArticleNumber {
			get {
				// A sub-article gets PadL("", 4) in front of its number, which is four spaces, so
				// "A-100" shows as "    A-100". That indents it under its main article in lists.
				if (!(Functions.Empty(__Usual.op_Implicit((this.Article))))) {
					if (this.SubArticle) {
						return (string)Functions.PadL(__Usual.op_Implicit((object)("")), 4) + (string)this.Article.ArticleNumber;
					}
					return (string)(this.Article.ArticleNumber);
				}
				return "";
			}
		}
		
		public override string Name {
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.oItem))))) {
					return (string)this.oItem.Name;
				}
				return "";
			}
		}
		
		public virtual string Owner {
			set {
				// Only a value that StrEquals reports as different replaces cOwner and marks the
				// record changed.
				if (!(global::Library.Functions.StrEquals(value, this.cOwner))) {
					this.cOwner = value;
					this.lHasChanged = true;
				}
			}
			get {
				return this.cOwner;
			}
		}
		
		public virtual string OrderString {
			set {
				this.__OrderString = value;
			}
			get {
				return this.__OrderString;
			}
		}
		
		public virtual string Priority {
			set {
				// The value is trimmed before the comparison, so assigning " 2 " over "2" stores
				// nothing and raises no change flag.
				value = Functions.AllTrim(value);
				if ((value != this.cPriority)) {
					this.cPriority = value;
					this.lHasChanged = true;
				}
			}
			get {
				return this.cPriority;
			}
		}
		
		public override string Status {
			set {
				this.cStatus = value;
			}
			get {
				string cVar1a = base.Status;
				// The getter joins the inherited status with the local cStatus through
				// AppendTextWithComma. The setter stores only the local part, so the inherited
				// part cannot be replaced through this property.
				string result = (string)global::Library.Functions.AppendTextWithComma((string)cVar1a, (string)this.cStatus);
				return (string)(result);
			}
		}
		
		public virtual bool FromStandardRoom {
			set {
				this.lFromStandardRoom = value;
			}
			get {
				return this.lFromStandardRoom;
			}
		}
		
		public bool SubArticle {
			set {
				this.lSubArticle = value;
			}
			get {
				return this.lSubArticle;
			}
		}
		
		public virtual string Comment {
			set {
				if ((value != this.cComment)) {
					this.cComment = value;
					this.lHasChanged = true;
				}
			}
			get {
				return this.cComment;
			}
		}
		
		public virtual Vulcan.__Usual GetArticleAttribute(Vulcan.__Symbol symAccess) {
			// An attribute is read only when oItem is an ARTICLE instance with an access of that
			// name. A missing access writes a debug line and returns "". A non-article item
			// returns "" with no output.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((this.oItem)), "ARTICLE")) {
				if (Functions.IsAccess((object)(this.oItem), (string)(symAccess))) {
					return (Vulcan.__Usual)(Functions.IVarGet((object)(this.oItem), (string)(symAccess)));
				}
				global::Library.Functions.DebugOutput((Vulcan.__Usual)("ERROR: no access in article: "), (Vulcan.__Usual)(symAccess));
			}
			return "";
		}
		
		public virtual global::Torvoza.Galtenix.Classes.AbstractRoom Room {
			get {
				// This is a hard cast, so an oOccursIn that is not an AbstractRoom throws here
				// instead of yielding null.
				return (global::Torvoza.Galtenix.Classes.AbstractRoom)this.oOccursIn;
			}
		}
		
		public override bool Load(global::Vo.Library.SQLQuery oQuery) {
			bool lOk = false;
			return lOk;
		}
	}
}
