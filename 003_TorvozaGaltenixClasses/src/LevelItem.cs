/*
 * A tree node for hierarchical levels. Each item keeps a parent reference and parent ID, a
 * children array, and string IDs built from its ancestors. The Parent setter keeps nParentID in
 * step with the parent object and raises change notifications. AppendChild and RemoveChild
 * maintain the children array, and MoveTo and Remove combine these with Save.
 * BuildParentChildRelations turns a flat list into a tree by ParentID. Depth, FindChildByID,
 * GetItemForType and the recursive collectors walk this tree up or down.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;

using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// The LevelItem class.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class LevelItem : global::Torvoza.Galtenix.Classes.DBItem {
		
		/// <summary>
		/// Starts as an empty array rather than null. The Functions calls use 1-based positions,
		/// while the indexer below is 0-based, hence the i - 1.
		/// </summary>
		protected Vulcan.__Array aChildren = new Vulcan.__Array(new Vulcan.__Usual[] {});
		
		protected global::Torvoza.Galtenix.Classes.LevelItem oParent;
		
		protected string cStrId = "";
		
		/// <summary>
		/// Can be loaded before any parent object exists. BuildParentChildRelations relies on it to
		/// find the parent.
		/// </summary>
		protected int nParentID;
		
		/// <summary>
		/// Used only while no parent object is attached; the getter prefers the live parent's
		/// StrId.
		/// </summary>
		protected string cParentStrId = "";
		
		protected int nNoMembers;
		
		public LevelItem(int nId, string cName, global::Torvoza.Galtenix.Classes.Project oProject) : 
				base(nId, oProject) {
			// The constructor stores the name itself; the ID and project go to the base record.
			this.cName = cName;
		}
		
		public virtual bool _IsAnyParent(global::Torvoza.Galtenix.Classes.LevelItem oLI) {
			// Checks whether oLI is this item's parent, grandparent or any higher ancestor, but
			// not the item itself. For A > B > C, C._IsAnyParent(A) finds it through B. The
			// recursion depth equals the tree depth.
			if (Functions.Empty(__Usual.op_Implicit((oLI))) || Functions.Empty(__Usual.op_Implicit((this.Parent)))) {
				return false;
			}
			if ((object)(oLI) == (object)(this.Parent)) {
				return true;
			}
			return this.Parent._IsAnyParent(oLI);
		}
		
		public virtual string Label {
			get {
				return "";
			}
		}
		
		public virtual int Depth {
			get {
				// A root is 0, its child 1, and a grandchild 2. Each step recurses one level up.
				if (Functions.Empty(__Usual.op_Implicit((this.oParent)))) {
					return 0;
				}
				return (int)((this.oParent.Depth + 1));
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem AppendChild(global::Torvoza.Galtenix.Classes.LevelItem oItem) {
			// Nothing is removed from a previous parent's list here. Callers that move an item
			// detach it first, as MoveTo does. Setting Parent also updates nParentID.
			Functions.AAdd(this.aChildren, __Usual.op_Implicit((oItem)));
			oItem.Parent = this;
			return oItem;
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem RecursiveGetTopLevelItem() {
			// Follows oParent links until one is null and returns that root.
			if ((object)(this.oParent) == null) {
				return this;
			}
			return (global::Torvoza.Galtenix.Classes.LevelItem)this.oParent.RecursiveGetTopLevelItem();
		}
		
		protected virtual void HandleLevelItemRemoved() {
		}
		
		public virtual bool MoveTo(global::Torvoza.Galtenix.Classes.DBRecord o) {
			// Moves o under this item. It refuses when o is already a direct child, when o is this
			// item, or when o is an ancestor of this item, because that would make a cycle. For
			// example, moving A under its grandchild C fails because C._IsAnyParent(A) is true.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((o)), "LEVELITEM")) {
				// CAST
				global::Torvoza.Galtenix.Classes.LevelItem oLevelItem = (global::Torvoza.Galtenix.Classes.LevelItem)o;
				if ((object)(oLevelItem.Parent) == (object)(this)) {
					return false;
				}
				if ((object)(oLevelItem) == (object)(this)) {
					return false;
				}
				if (this._IsAnyParent(oLevelItem)) {
					return false;
				}
				// The item is detached, flagged changed and appended, which sets its ParentID,
				// before Save. A failed Save returns false without undoing the in-memory move.
				if (!(Functions.Empty(__Usual.op_Implicit((oLevelItem.Parent))))) {
					oLevelItem.Parent.RemoveChild(oLevelItem);
				}
				oLevelItem.HasChanged = true;
				this.AppendChild(oLevelItem);
				if (((global::Torvoza.Galtenix.Classes.DBRecord)oLevelItem).Save()) {
					return true;
				}
			}
			return false;
		}
		
		public virtual bool RemoveChild(global::Torvoza.Galtenix.Classes.LevelItem oItem) {
			Vulcan.__Usual[] __usualArray1 = new Vulcan.__Usual[] {(Vulcan.__Usual)(this.aChildren), __Usual.op_Implicit((oItem))};
			// AScan gives the 1-based position, or 0 when the item is absent. ADel shifts the tail
			// left and leaves NIL at the end, and ASize trims it. For [A, B, C], removing B gives
			// position 2, then [A, C, NIL], then [A, C]. The child's Parent is not cleared.
			int i = (int)(Functions.AScan(__usualArray1));
			if (i > 0) {
				Functions.ADel(this.aChildren, (uint)(i));
				Functions.ASize(this.aChildren, (uint)((Functions.ALen(this.aChildren) - 1)));
				return true;
			}
			return false;
		}
		
		public virtual Vulcan.__Array Children {
			get {
				return this.aChildren;
			}
		}
		
		public virtual Vulcan.__Array ContextMenuAIDs {
			get {
				return new Vulcan.__Array(new Vulcan.__Usual[] {});
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem[] ChildrenArray {
			get {
				// Copies the untyped children into a typed array in the same order.
				if ((object)(this.aChildren) == null) {
					return null;
				}
				int nCount = (int)Functions.ALen(this.aChildren);
				global::Torvoza.Galtenix.Classes.LevelItem[] aResult = new global::Torvoza.Galtenix.Classes.LevelItem[nCount];
				for (int i = 1; i <= nCount; i++) {
					aResult[i - 1] = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(this.aChildren[i - 1]);
				}
				return aResult;
			}
		}
		
		/// <summary>
		/// The model object the item is linked to: set when the model's zones are matched to the levels (014
		/// ZoneTreeView), read to show the level's spaces (RoomViewWindow); a model object is its own (v).
		/// </summary>
		public virtual v IfcObject { get; set; }

		public virtual int NoMembers {
			set {
				this.nNoMembers = value;
			}
			get {
				return this.nNoMembers;
			}
		}
		
		public virtual void RecursiveGetChildrenLevelsOfType(Vulcan.__Array aLevels, Vulcan.__Symbol symType) {
			// A depth-first, pre-order walk that appends matching descendants, but not this item,
			// to the caller's aLevels. Every child is searched further whether or not it matched.
			int nCount = (int)Functions.ALen(this.aChildren);
			for (int i = 1; i <= nCount; i++) {
				// CAST
				global::Torvoza.Galtenix.Classes.LevelItem oLevel = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(this.aChildren[i - 1]);
				if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((oLevel)), (string)symType)) {
					Functions.AAdd(aLevels, __Usual.op_Implicit((oLevel)));
				}
				oLevel.RecursiveGetChildrenLevelsOfType(aLevels, symType);
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem GetItemForType(string cType) {
			// Returns this item or its nearest ancestor whose TypeText equals cType, or null if
			// none up to the root matches.
			if (global::Library.Functions.StrEquals(this.TypeText, cType)) {
				return this;
			}
			if (!(Functions.Empty(__Usual.op_Implicit((this.oParent))))) {
				return (global::Torvoza.Galtenix.Classes.LevelItem)this.oParent.GetItemForType(cType);
			}
			return null;
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem FindChildByID(int nID) {
			// Includes this item itself, then searches the children depth-first and returns the
			// first match.
			if ((int)(((global::Torvoza.Galtenix.Classes.DBRecord)this).ID) == nID) {
				return this;
			}
			int nCount = (int)Functions.ALen(this.aChildren);
			for (int i = 1; i <= nCount; i++) {
				// CAST
				global::Torvoza.Galtenix.Classes.LevelItem oLevel = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(this.aChildren[i - 1]);
				global::Torvoza.Galtenix.Classes.LevelItem oLevelItem2 = (global::Torvoza.Galtenix.Classes.LevelItem)oLevel.FindChildByID(nID);
				if ((object)(oLevelItem2) != null) {
					return oLevelItem2;
				}
			}
			return null;
		}
		
		public virtual string ChildType {
			get {
				return "";
			}
		}
		
		public virtual bool Remove() {
			// The deleted flag is set before Save so the save sees the deletion, and it is
			// restored if Save fails. If Save succeeds but the parent's list does not contain this
			// item, the method returns false, lDeleted stays true and HandleLevelItemRemoved is
			// not called.
			this.lDeleted = true;
			if (((global::Torvoza.Galtenix.Classes.DBRecord)this).Save()) {
				if (Functions.Empty(__Usual.op_Implicit((this.oParent))) || this.oParent.RemoveChild(this)) {
					this.HandleLevelItemRemoved();
					return true;
				}
			}
			else {
				this.lDeleted = false;
			}
			return false;
		}
		
		public virtual string ParentStrId {
			set {
				this.cParentStrId = value;
			}
			get {
				if (!(Functions.Empty(__Usual.op_Implicit((this.oParent))))) {
					return this.oParent.StrId;
				}
				return this.cParentStrId;
			}
		}
		
		public virtual string StrId {
			set {
				this.cStrId = value;
			}
			get {
				return this.cStrId;
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItemFactory Factory {
			get {
				return new global::Torvoza.Galtenix.Classes.LevelItemFactory();
			}
			// A plain level item builds a new factory on each read and keeps none.
			set {
			}
		}
		
		public virtual int ParentID {
			set {
				// Notifies only when the ID actually changes.
				if ((value != this.nParentID)) {
					this.nParentID = value;
					this.OnPropertyChanged("ParentID", true);
				}
			}
			get {
				return this.nParentID;
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.LevelItem Parent {
			set {
				{ global::Torvoza.Galtenix.Classes.LevelItem oValue = value;
				// nTemp keeps the old ID so that "ParentID" is raised only when the ID changes.
				// Re-parenting to another object with the same ID raises only "Parent".
				if (((object)this.oParent != (object)oValue)) {
					int nTemp = 0;
					// ASSIGN
					nTemp = this.nParentID;
					this.oParent = (global::Torvoza.Galtenix.Classes.LevelItem)(oValue);
					if ((object)(oValue) != null) {
						this.nParentID = (int)(((global::Torvoza.Galtenix.Classes.DBRecord)oValue).ID);
					}
					else {
						this.nParentID = 0;
					}
					this.OnPropertyChanged("Parent", false);
					if ((nTemp != this.nParentID)) {
						this.OnPropertyChanged("ParentID", true);
					}
				}
				}
			}
			get {
				return (global::Torvoza.Galtenix.Classes.LevelItem)(this.oParent);
			}
		}
		
		public virtual string PostGetLabel(string cLabel) {
			return cLabel;
		}
		
		public virtual global::Torvoza.Galtenix.Classes.DBRecord FirstChild {
			get {
				// Returns null for a null or empty children array.
				if ((!(Functions.Empty((Vulcan.__Usual)(this.aChildren))) && Functions.ALen(this.aChildren) != 0)) {
					return (global::Torvoza.Galtenix.Classes.DBRecord)Vulcan.__Usual.ToObject(this.aChildren[0]);
				}
				return null;
			}
		}
		
		public virtual int ClassDepth {
			get {
				// Counts consecutive ancestors of the same class. For Room > Room > Room the
				// bottom one is 2, and an ancestor of another class stops the count.
				if ((Functions.Empty(__Usual.op_Implicit((this.oParent))) || (Functions.ClassName((object)this.oParent) != Functions.ClassName((object)this)))) {
					return 0;
				}
				return (int)((this.oParent.ClassDepth + 1));
			}
		}
		
		public virtual string TypeText {
			get {
				return "";
			}
		}
		
		private sealed class ParentIdMatchBlock : Vulcan.Codeblock {
			
			private global::Torvoza.Galtenix.Classes.LevelItem oLevel;
			
			/// <summary>
			/// A one-argument codeblock for AScan that matches the list element whose ID equals the
			/// captured level's ParentID.
			/// </summary>
			public ParentIdMatchBlock(global::Torvoza.Galtenix.Classes.LevelItem oLevel) : base(1) {
				this.oLevel = oLevel;
			}
			
			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args) {
				Vulcan.__Usual x = (Vulcan.__Usual) _BlockArg(args, 0);
				return (Vulcan.__Usual)(Functions.IVarGet(Vulcan.__Usual.ToObject(x), "ID") == (Vulcan.__Usual)this.oLevel.ParentID);
			}
		}
		
		public static void BuildParentChildRelations(Vulcan.__Array aLevels, global::Torvoza.Galtenix.Classes.LevelItem oTopLevel) {
			// Each level's StrId becomes the top's StrId plus its own ID, so "P" and ID 12 give
			// "P12". ParentID 0 attaches the level to oTopLevel. Otherwise the parent is looked up
			// in aLevels itself, so list order does not matter. A parent missing from the list
			// falls back to oTopLevel, or throws when there is none. A root with ParentID 0 and no
			// oTopLevel is left unattached.
			int i = 0;
			int nPos = 0;
			global::Torvoza.Galtenix.Classes.LevelItem oLevel = null;
			int nCount = (int)Functions.ALen(aLevels);
			for (i = 1; i <= nCount; i++) {
				oLevel = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(aLevels[i - 1]);
				if (!(Functions.Empty(__Usual.op_Implicit((oTopLevel)))) && !(Functions.Empty((Vulcan.__Usual)(oTopLevel.StrId)))) {
					oLevel.StrId = oTopLevel.StrId + Functions.AsString((Vulcan.__Usual)(oLevel.ID));
				}
				if ((oLevel.ParentID == 0)) {
					if (!(Functions.Empty(__Usual.op_Implicit((oTopLevel))))) {
						oTopLevel.AppendChild(oLevel);
						if (!(Functions.Empty((Vulcan.__Usual)(oTopLevel.StrId)))) {
							oLevel.ParentStrId = (string)(oTopLevel.StrId);
						}
					}
				}
				else {
					nPos = (int)(Functions.AScan((Vulcan.__Usual)(aLevels), (Vulcan.__Usual)((Vulcan.Codeblock)(new ParentIdMatchBlock(oLevel)))));
					if ((nPos == 0)) {
						if (!(Functions.Empty(__Usual.op_Implicit((oTopLevel))))) {
							oTopLevel.AppendChild(oLevel);
							if (!(Functions.Empty((Vulcan.__Usual)(oTopLevel.StrId)))) {
								oLevel.ParentStrId = (string)(oTopLevel.StrId);
							}
						}
						else {
							throw new System.ApplicationException((string)(string.Format("Unable to get get parent for report level {0}", (object)(oLevel.Name))));
						}
						continue;
					}
					{
						global::Torvoza.Galtenix.Classes.LevelItem oLevelItem1 = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(aLevels[nPos - 1]);
						if (!(Functions.Empty(__Usual.op_Implicit((oTopLevel)))) && !(Functions.Empty((Vulcan.__Usual)(oTopLevel.StrId)))) {
							// The parent's StrId is rebuilt from the top's StrId and ParentID,
							// matching the StrId that the parent receives in its own iteration.
							oLevel.ParentStrId = oTopLevel.StrId + Functions.AsString((Vulcan.__Usual)(oLevel.ParentID));
						}
						oLevelItem1.AppendChild(oLevel);
					}
				}
			}
		}
		
		public virtual int StateImageIndex {
			get {
				return 0;
			}
		}
		
		// A plain level item has no own images; subclasses that keep them override the setters.
		public virtual int TreeImageIndex {
			get {
				return 0;
			}
			set {
			}
		}
		
		public virtual int TreeSelectedImageIndex {
			get {
				// By default the selected image is the same as the normal one.
				return this.TreeImageIndex;
			}
			set {
			}
		}
		
		public virtual string GetLabelForType(string cType) {
			// Returns the label of the nearest item of that type, walking up from this one.
			// Returns "" when no item up to the root matches.
			global::Torvoza.Galtenix.Classes.LevelItem oItem = (global::Torvoza.Galtenix.Classes.LevelItem)this.GetItemForType(cType);
			if (!(Functions.Empty(__Usual.op_Implicit((oItem))))) {
				return oItem.Label;
			}
			return "";
		}
		
		/// <summary>
		/// Returns cBaseName if no child uses it. Otherwise it tries "base 2", "base 3" and so on,
		/// up to nCount + 1. With n children and the base name taken, at most n - 1 of these n
		/// candidates can be taken, so one is always free. Children "Floor" and "Floor 2" give
		/// "Floor 3". The comparison is case-sensitive.
		/// </summary>
		public virtual string GetValidChildName(string cBaseName) {
			bool lBaseNameTaken = default(bool);
			if ((Functions.Empty((Vulcan.__Usual)(this.aChildren)))) {
				return cBaseName;
			}
			else {
				lBaseNameTaken = false;
				int nCount = (int)Functions.ALen(this.aChildren);
				for (int i = 1; i <= nCount; i++) {
					global::Torvoza.Galtenix.Classes.LevelItem oChild = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(this.aChildren[i - 1]);
					if (oChild.Name == cBaseName) {
						lBaseNameTaken = true;
						break;
					}
				}
				if (!(lBaseNameTaken)) {
					return cBaseName;
				}
				for (int j = 2; j <= nCount + 1; j++) {
					string cName = cBaseName + " " + Functions.AsString((Vulcan.__Usual)(j));
					bool lNameTaken = false;
					for (int k = 1; k <= nCount; k++) {
						global::Torvoza.Galtenix.Classes.LevelItem oChild = (global::Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(this.aChildren[k - 1]);
						if (oChild.Name == cName) {
							lNameTaken = true;
							break;
						}
					}
					if (!(lNameTaken)) {
						return cName;
					}
				}
			}
			return cBaseName;
		}
		
		public virtual bool HasChildren {
			get {
				// Empty is true for an array with no elements, so a non-empty array means at least
				// one child.
				return !(Functions.Empty((Vulcan.__Usual)(this.aChildren)));
			}
		}
	}
}
