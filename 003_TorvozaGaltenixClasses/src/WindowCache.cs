/*
 * Forms the root of the window cache tree: an array of flags, each holding groups, group elements
 * and finally fields. Lookups descend by key, with GetGroupElement building on GetGroup and
 * GetField on GetGroupElement, and each returns null as soon as a level is missing. GetFieldByGUID
 * instead walks the whole tree. New flags are numbered after the highest existing Position.
 * SortChildren reorders the flags only when lMustSort is set, and it applies block ac to every
 * flag on each call.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::VulcanRTFuncs;
    using global::Codeblocks;
    
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public partial class WindowCache : WindowCacheObject {
        
        /// <summary>
        /// Children and Flags return this same array object, so additions through either change the
        /// window.
        /// </summary>
        [CLSCompliant(true)]
        public __Array aFlags;
        
        [CLSCompliant(true)]
        protected bool lDrawTabs;
        
        [CLSCompliant(false)]
        public override global::Vulcan.__Array Children {
            get {
                return this.aFlags;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.FlagCache GetFlag(string cFlagNo) {
            global::Torvoza.Galtenix.Classes.FlagCache RETURN = default(global::Torvoza.Galtenix.Classes.FlagCache);
            ck variables;
            uint nPos;
            global::Torvoza.Galtenix.Classes.FlagCache result;
            
            variables = new ck();
            variables.cFlagNo = cFlagNo;
            nPos = Functions.AScan(this.aFlags, new Codeblocks.w(variables));
            
            if (nPos != 0)
            {
                result = (global::Torvoza.Galtenix.Classes.FlagCache)this.aFlags[((int)nPos)-1]; //[2.0] -object
            }
            else
            {
                result = null;
            }
            {
                RETURN = result;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual bool DrawTabs {
            get {
                return this.lDrawTabs;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Vulcan.__Array Flags {
            get {
                return this.aFlags;
            }
        }
        
        [CLSCompliant(false)]
        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public virtual void debug(params __Usual[] aArgs) {
            int i;
            int nFlagCount;

            nFlagCount = (int)(Functions.ALen(this.aFlags));
            Functions.QOut((__Usual)"***************");
            for (i = 1; i <= nFlagCount; ++i) {
                Functions.QOut((__Usual)("Flag # " + Functions.AsString(i)));
                Functions.__InternalSend(this.aFlags[i-1], "debug");
            }
            
            Functions.QOut((__Usual)"***************");
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.FieldCache GetFieldByGUID(string cGUID) {
            global::Torvoza.Galtenix.Classes.FieldCache RETURN = default(global::Torvoza.Galtenix.Classes.FieldCache);
            uint i;
            uint j;
            uint k;
            uint nFlagCount;

            global::Torvoza.Galtenix.Classes.FlagCache oFlag;
            global::Torvoza.Galtenix.Classes.GroupCache oGroup;
            global::Torvoza.Galtenix.Classes.GroupElementCache oGroupElement;
            global::Torvoza.Galtenix.Classes.FieldCache oField;
            nFlagCount = Functions.ALen(this.aFlags);
            for (i = 1U; i <= nFlagCount; i++) {
                oFlag = (global::Torvoza.Galtenix.Classes.FlagCache)this.aFlags[((int)i)-1]; //[2.0] -object
                j = 1U;
                // The group and element counts are re-read on each pass of these while loops,
                // unlike the flag and field counts, which are captured once before their loops.
                while (j <= Functions.ALen(oFlag.Groups)) {
                    oGroup = (global::Torvoza.Galtenix.Classes.GroupCache)oFlag.Groups[((int)j)-1]; //[2.0] -object
                    k = 1U;
                    while (k <= Functions.ALen(oGroup.Elements)) {
                        oGroupElement = (global::Torvoza.Galtenix.Classes.GroupElementCache)oGroup.Elements[((int)k)-1]; //[2.0] -object
                    	uint nFieldCount;
                        nFieldCount = Functions.ALen(oGroupElement.Fields);
                        for (uint l = 1U; l <= nFieldCount; l++) {
                            oField = (global::Torvoza.Galtenix.Classes.FieldCache)oGroupElement.Fields[((int)l)-1]; //[2.0] -object
                            if (oField.GUID == cGUID)
                            {
                                RETURN = oField;
                                return RETURN;
                            }
                        }
                        
                        k = (uint)k + 1;
                    }
                    
                    j = (uint)j + 1;
                }
            }

            return RETURN;
        }
        
        [CLSCompliant(false)]
        public virtual object[] FlagsAsArray {
            get {
                global::System.Object[] RETURN = default(global::System.Object[]);
                __Array aMenuData;
                {
                    aMenuData = this.aFlags;
                	RETURN = (global::System.Object[])(global::System.Object[])global::Library.Functions.ToDotNetArray(aMenuData);
                    return RETURN;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.FieldCache GetField(string FlagNo, string GroupNo, string GroupElementNo, string FieldNo) {
            global::Torvoza.Galtenix.Classes.FieldCache RETURN = default(global::Torvoza.Galtenix.Classes.FieldCache);
            cl variables;
            global::Torvoza.Galtenix.Classes.GroupElementCache oGroupElement;
            int nPos;
            
            variables = new cl();
            variables.FieldNo = FieldNo;
            oGroupElement = this.GetGroupElement(FlagNo, GroupNo, GroupElementNo);
            if (Functions.Empty((object)oGroupElement)) {
                RETURN = null;
                return RETURN;
            }
            
            nPos = (int)(Functions.AScan(oGroupElement.aFields, new Codeblocks.v(variables)));
            if (nPos != 0)
            {
                RETURN = (global::Torvoza.Galtenix.Classes.FieldCache)oGroupElement.aFields[nPos-1]; //[2.0] -object
                return RETURN;
            }
            else
            {
                RETURN = null;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Vulcan.__Array GetFlagsFromPlacement(string cPlacement) {
            global::Vulcan.__Array RETURN = default(global::Vulcan.__Array);
            __Array aRet;
            uint i;
            global::Torvoza.Galtenix.Classes.FlagCache oFlag;
            
            aRet = new __Array(new __Usual[] {});
            uint nFlagCount;
            nFlagCount = Functions.ALen(this.aFlags);
            for (i = 1U; i <= nFlagCount; i++) {
                oFlag = (global::Torvoza.Galtenix.Classes.FlagCache)this.aFlags[((int)i)-1]; //[2.0] -object
                if (oFlag.Placement == cPlacement)
                {
                    Functions.AAdd(aRet, oFlag);
                }
            }
            
            RETURN = aRet;
            return RETURN;
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.GroupCache GetGroup(string cFlagNo, string cGroupNo) {
            global::Torvoza.Galtenix.Classes.GroupCache RETURN = default(global::Torvoza.Galtenix.Classes.GroupCache);
            cm variables;
            uint nPos;
            global::Torvoza.Galtenix.Classes.FlagCache oFlag;
            __Array aGroups;
            
            variables = new cm();
            variables.cFlagNo = cFlagNo;
            variables.cGroupNo = cGroupNo;
            nPos = Functions.AScan(this.aFlags, new Codeblocks.z(variables));
            if (nPos != 0)
            {
                oFlag = (global::Torvoza.Galtenix.Classes.FlagCache)this.aFlags[((int)nPos)-1]; //[2.0] -object
            }
            else
            {
                RETURN = null;
                return RETURN;
            }
            
            aGroups = oFlag.Groups;
            nPos = Functions.AScan(aGroups, new Codeblocks.aa(variables));
            if (nPos != 0)
            {
                RETURN = (global::Torvoza.Galtenix.Classes.GroupCache)aGroups[((int)nPos)-1]; //[2.0] -object
                return RETURN;
            }
            else
            {
                RETURN = null;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public override void RemoveChild(global::Torvoza.Galtenix.Classes.WindowCacheObject oChild) {
            uint nPos;
            
            nPos = Functions.AScan(this.aFlags, (global::Vulcan.__Usual)oChild);
            if (nPos != 0)
            {
                Functions.ADel(this.aFlags, nPos);
                Functions.ASize(this.aFlags, Functions.ALen(this.aFlags)-1);
            }

            // No return value
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.GroupElementCache GetGroupElement(string FlagNo, string GroupNo, string GroupElementNo) {
            global::Torvoza.Galtenix.Classes.GroupElementCache RETURN = default(global::Torvoza.Galtenix.Classes.GroupElementCache);
            cn variables;
            global::Torvoza.Galtenix.Classes.GroupCache oGroup;
            int nPos;
            
            variables = new cn();
            variables.GroupElementNo = GroupElementNo;
            oGroup = this.GetGroup(FlagNo, GroupNo);
            if (Functions.Empty((object)oGroup)) {
                RETURN = null;
                return RETURN;
            }
            
            nPos = (int)(Functions.AScan(oGroup.Elements, new Codeblocks.ab(variables)));
            if (nPos != 0)
            {
                RETURN = (global::Torvoza.Galtenix.Classes.GroupElementCache)oGroup.aElements[nPos-1]; //[2.0] -object
                return RETURN;
            }
            else
            {
                RETURN = null;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.FlagCache NewFlag() {
            global::Torvoza.Galtenix.Classes.FlagCache RETURN = default(global::Torvoza.Galtenix.Classes.FlagCache);
            {
                RETURN = (global::Torvoza.Galtenix.Classes.FlagCache)this.NewChild();
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public override global::Torvoza.Galtenix.Classes.WindowCacheObject NewChild() {
            global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
            uint nFlagCount;
            
        	global::Torvoza.Galtenix.Classes.FlagCache oNewFlag;
            oNewFlag = new FlagCache(this, "", "", (global::Vulcan.__Usual)false, 0, "flag");
            oNewFlag.IsNew = true;
            global::Torvoza.Galtenix.Classes.FlagCache oFlag;
            uint i;
            uint nHighest;
            
            nHighest = 0;
            nFlagCount = Functions.ALen(this.aFlags);
            for (i = 1U; i <= nFlagCount; i++) {
                oFlag = (global::Torvoza.Galtenix.Classes.FlagCache)this.aFlags[((int)i)-1]; //[2.0] -object
                nHighest = (uint)Math.Max(nHighest, oFlag.Position);
            }
            
            oNewFlag.Position = (int)nHighest + 1;
            Functions.AAdd(this.aFlags, oNewFlag);
            RETURN = oNewFlag;
            return RETURN;
        }
        
        [CLSCompliant(false)]
        public override global::Torvoza.Galtenix.Classes.WindowCacheObject Parent {
            get {
                global::Torvoza.Galtenix.Classes.WindowCacheObject oObject;
                oObject = null;
                return oObject;
            }
        }
        
        [CLSCompliant(false)]
        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public override void SortChildren(params __Usual[] aArgs) {
            if (this.lMustSort) {
                base.SortCacheObjectsArray(this.aFlags);
                this.lMustSort = false;
            }
            
            Functions.AEval(this.aFlags, new Codeblocks.ac());
        }
        
        [CLSCompliant(false)]
        public virtual string Type {
            get {
                return this.cLabel;
            }
        }
    }
}
