/*
 * Serves as the abstract base for every node of the window cache tree, built on DBRecord. It keeps
 * a Position, a label and a lMustSort flag, and it implements the tree operations subclasses
 * share. These are appending and reordering children, an insertion sort by Position, and pasting,
 * which creates a child through the subclass's NewChild and fills it through CopyFrom. Changing a
 * Position marks the node changed and sets MustSort on its Parent, so the parent's next
 * SortChildren call reorders its array. Most members a subclass replaces, such as Children,
 * Parent, CopyFrom and RemoveChild, only write an error message here.
 */
namespace Torvoza.Galtenix.Classes {
    using SQLQuery = Vo.Library.SQLQuery;
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::VulcanRTFuncs;
    using global::Codeblocks;
    
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public abstract class WindowCacheObject : DBRecord {
        
        /// <summary>
        /// Sort key among siblings; SortCacheObjectsArray orders children by it in ascending order.
        /// </summary>
        [CLSCompliant(true)]
        protected int nPosition;

        /// <summary>
        /// Each subclass creates, appends and returns a child of its own child type. PasteCache
        /// relies on that child already being in the array so RemoveChild can take it back out.
        /// </summary>
        [CLSCompliant(false)]
        public abstract global::Torvoza.Galtenix.Classes.WindowCacheObject NewChild();
        
        /// <summary>
        /// Appends and then sets the position to the new count. For example, appending to 2
        /// children gives a count of 3 and position 3. Setting Position also flags the parent for
        /// sorting.
        /// </summary>
        [CLSCompliant(false)]
        public virtual void AppendChild(global::Torvoza.Galtenix.Classes.WindowCacheObject oChild) {
            // Children must return the live array, since the child is added to it in place.
            __Array aChildren;
            
            aChildren = this.Children;
            Functions.AAdd(aChildren, oChild);
            oChild.Position = (int)Functions.ALen(aChildren);

            // No return value
        }
        
        [CLSCompliant(false)]
        public virtual string Label {
            get {
                return this.cLabel;
            }
            set {
                if (!global::Library.Functions.StrEquals(value, this.cLabel)) {
                    this.lHasChanged = true;
                    this.cLabel = value;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual void MoveChildInFrontOf(global::Torvoza.Galtenix.Classes.WindowCacheObject oWC, global::Torvoza.Galtenix.Classes.WindowCacheObject oWCInfrontOf) {
            uint i;
            uint nEnd;
            int nPosition;
            __Array aChildren;
            global::Torvoza.Galtenix.Classes.WindowCacheObject oEntry;
            
            aChildren = this.Children;
            nEnd = Functions.ALen(aChildren);
            nPosition = 1;
            for (i = 1U; i <= nEnd; i++) {
                oEntry = (global::Torvoza.Galtenix.Classes.WindowCacheObject)aChildren[((int)i)-1]; //[2.0] -object
                
                // oWC is skipped at its old place; it is numbered when the target is reached, or
                // after the loop.
                if ((object)oEntry == (object)oWC)
                {
                    // do nothing
                }
                else if ((object)oEntry == (object)oWCInfrontOf)
                {
                    oWC.Position=nPosition;
                    oWCInfrontOf.Position=nPosition+1;
                    nPosition=nPosition+2;
                }
                else
                {
                    oEntry.Position=nPosition;
                    nPosition=nPosition+1;
                }
                
            }
            
            // Only an empty target sends oWC to the end; a non-empty target that is not among the
            // children leaves oWC's Position unchanged.
            if (Functions.Empty((object)oWCInfrontOf)) {
                oWC.Position=nPosition;
            }
            
            // The setters raise MustSort only for positions that actually changed, so the flag is
            // forced here before sorting.
            this.lMustSort = true;
            this.SortChildren();
            
            // No return value
        }
        
        [CLSCompliant(false)]
        public override bool Load(Vo.Library.SQLQuery oQuery) {
            global::System.Boolean RETURN = false;
            {
                RETURN = false;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public override bool Save() {
            global::System.Boolean RETURN = false;
            {
                RETURN = false;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.WindowCacheObject CopyCache(uint nCopyIndex, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager) {
            global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
            global::Library.Functions.DebugOutput((__Usual)"ERROR: Must be overwritten", (__Usual)this);
            {
                RETURN = null;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual void SortCacheObjectsArray(global::Vulcan.__Array aArray) {
            int ArowCount;
            int i;
            int j;
            __Usual aPosition;

            ArowCount = (int)Functions.ALen(aArray);
            // ArowCount becomes the number of adjacent pairs, so arrays of zero or one entry
            // return at once.
            ArowCount = ArowCount-1;
            if (ArowCount < 1) {
                return ;
            }
            
            for (i = 1; i <= ArowCount; ++i) {
                if ((int)Functions.IVarGet((object)(global::Torvoza.Galtenix.Classes.WindowCacheObject)aArray[i-1], "Position") > (int)Functions.IVarGet((object)(global::Torvoza.Galtenix.Classes.WindowCacheObject)aArray[i], "Position")) {
                    aPosition = (__Usual)aArray[i];
                    j = i;
                    while (j > 0 && (int)Functions.IVarGet((object)(global::Torvoza.Galtenix.Classes.WindowCacheObject)aArray[j-1], "Position") > (int)Functions.IVarGet((object)(global::Torvoza.Galtenix.Classes.WindowCacheObject)aPosition, "Position")) {
                        aArray[j] = (__Usual)aArray[j-1];
                        j = j-1;
                    }
                    
                    aArray[j] = (__Usual)aPosition;
                }
            }
            
            return ;
        }

        [CLSCompliant(false)]
        public virtual global::Vulcan.__Array Children {
            get {
                global::Vulcan.__Array aRet = default(global::Vulcan.__Array);
                global::Library.Functions.DebugOutput((__Usual)"ERROR: Must be overwritten");
                aRet = null;
                return aRet;
            }
        }

        [CLSCompliant(false)]
        public virtual void CopyFrom(global::Torvoza.Galtenix.Classes.WindowCacheObject oCache, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager) {
            global::Library.Functions.DebugOutput((__Usual)"ERROR: Must be overwritten");

            // No return value
        }
        
        /// <summary>
        /// Starts true, so a node's first SortChildren call sorts even before any Position has
        /// changed.
        /// </summary>
        [CLSCompliant(true)]
        protected bool lMustSort = true;
        
        [CLSCompliant(true)]
        protected string cNo = "";
        
        [CLSCompliant(true)]
        protected string cLabel = "";

        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public WindowCacheObject(params __Usual[] aArgs):base(0, null)
        {
            this.lDeleted = false;
            this.lNew = false;
            this.lHasChanged = false;

            return;
        }

        [CLSCompliant(false)]
        public virtual bool MustSort {
            get {
                return this.lMustSort;
            }
            set {
                this.lMustSort = value;
            }
        }
        
        [CLSCompliant(false)]
        public virtual string No {
            get {
                global::System.String RETURN = default(global::System.String);
                {
                    RETURN = "";
                    return RETURN;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.WindowCacheObject Parent {
            get {
                global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
                global::Library.Functions.DebugOutput((__Usual)"ERROR : must be overwritten to return the parent cache object");
                {
                    RETURN = null;
                    return RETURN;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.WindowCacheObject PasteCache(global::Torvoza.Galtenix.Classes.WindowCacheObject oCopyFrom, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager) {
            global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
            global::Torvoza.Galtenix.Classes.WindowCacheObject oCopy;
            oCopy = this.NewChild();
            if (!Functions.Empty((object)oCopy)) {
                if (Functions.ClassName((object)oCopy) != Functions.ClassName((object)oCopyFrom))
                {
                    oCopy.Delete();
                    this.RemoveChild(oCopy);
                    RETURN = null;
                    return RETURN;
                }
                
                oCopy.CopyFrom(oCopyFrom, oManager);
                RETURN = oCopy;
                return RETURN;
            }
            else
            {
                RETURN = null;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual int Position {
            get {
                return this.nPosition;
            }
            set {
                if (value != this.nPosition) {
                    this.lHasChanged = true;
                    this.Parent.MustSort = true;
                    this.nPosition = (int)value;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual void RemoveChild(global::Torvoza.Galtenix.Classes.WindowCacheObject oChild) {
            global::Library.Functions.DebugOutput((__Usual)"ERROR: Must be overwritten");

            // No return value
        }
        
        [CLSCompliant(false)]
        public virtual void SetNewParent(global::Torvoza.Galtenix.Classes.WindowCacheObject oNewParent, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager, Project oProject) {
            global::Library.Functions.DebugOutput((__Usual)"ERROR : must be overwritten!");

            // No return value
        }
        
        [CLSCompliant(false)]
        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public virtual void SortChildren(params __Usual[] aArgs) {
            Functions.QOut((__Usual)"WindowCacheObject:SortChildren() must be implemented by its subclasses.");

            // No return value
        }
    }
}
