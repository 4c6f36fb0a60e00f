/*
 * Holds one group element of a window layout in memory: its label, help text, template, element
 * type, owner alignment, owning group and an array of FieldCache children. Fields are created
 * through NewChild, which numbers each one after the highest existing Position. SortChildren
 * reorders the fields only after a Position change has set lMustSort. CopyFrom and CopyCache
 * duplicate an element with its fields and point calculated-field links at the copies.
 * SetNewParent moves the element to another group by rewriting its key row in the group element
 * relation table first, and changes the in-memory keys only after that update succeeds.
 */
namespace Torvoza.Galtenix.Classes {
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::VulcanRTFuncs;
    using global::Codeblocks;
    
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class GroupElementCache : WindowCacheObject {
        
        /// <summary>
        /// Fields, Children and the lookups in WindowCache return this same array object, so
        /// anything added through them changes this element.
        /// </summary>
        [CLSCompliant(true)]
        public __Array aFields;
        
        /// <summary>
        /// Number of this element within its group; with the flag and group numbers it keys the
        /// relation table row in SetNewParent and builds the No string.
        /// </summary>
        [CLSCompliant(true)]
        protected string cGroupElementNo;
        
        [CLSCompliant(true)]
        protected string cHelpText;
        
        [CLSCompliant(true)]
        protected string cTemplate;

        [CLSCompliant(true)]
        protected global::Torvoza.Galtenix.Classes.ElementType oElementType;
        
        [CLSCompliant(true)]
        protected uint nOwnerAlignment;
        
        [CLSCompliant(true)]
        protected global::Torvoza.Galtenix.Classes.GroupCache oGroupCache;
        
        /// <summary>
        /// Copies another group element into this one. The scalar values are written straight to
        /// the backing fields, so unlike the property setters they do not set lHasChanged. Copied
        /// fields are appended after any fields this element already holds. If oCache is not a
        /// GROUPELEMENTCACHE instance, only a debug message is written and nothing changes.
        /// </summary>
        [CLSCompliant(false)]
        public override void CopyFrom(global::Torvoza.Galtenix.Classes.WindowCacheObject oCache, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager) {
            global::Torvoza.Galtenix.Classes.GroupElementCache oGroupElementCache;
            global::Torvoza.Galtenix.Classes.FieldCache oSourceField;
            global::Torvoza.Galtenix.Classes.FieldCache oNewField;
            __Array aSourceFields;
            uint i;
            uint j;
            uint k;
            global::Torvoza.Galtenix.Classes.FieldCache oCalculatedFieldTarget;
            global::System.Collections.Generic.Dictionary<FieldCache, FieldCache> map;

            if (!Functions.IsInstanceOfUsual((global::Vulcan.__Usual)oCache, "GROUPELEMENTCACHE")) {
                global::Library.Functions.DebugOutput((global::Vulcan.__Usual)"ERROR: Empty cache - unable to copy from");
            }
            else {
                oGroupElementCache = (global::Torvoza.Galtenix.Classes.GroupElementCache)oCache;
                this.cLabel = oGroupElementCache.Label;
                this.cHelpText = oGroupElementCache.HelpText;
                this.cTemplate = oGroupElementCache.Template;
                this.oElementType = oGroupElementCache.ElementType;
                this.nOwnerAlignment = oGroupElementCache.OwnerAlignment;
                
                // We need to be able to link the calculated field with its source.
                // We need to first copy all the main fields to them.
                // When their all created, we'll update the calculated fields so they look at the correct copy.
                map  = new System.Collections.Generic.Dictionary<global::Torvoza.Galtenix.Classes.FieldCache, 
                    global::Torvoza.Galtenix.Classes.FieldCache>();
                
                // 1. Copy basic field info:
                aSourceFields = oGroupElementCache.Fields; //[v2.0] - cast
                k = Functions.ALen(aSourceFields);
                // Pass one: NewField appends a blank field with the next Position and the field's
                // own CopyFrom fills it. The map records source field to copy; the same FieldCache
                // object appearing twice in the source would make Dictionary.Add throw.
                for (i = 1U; i <= k; i++) {
                    oSourceField = (global::Torvoza.Galtenix.Classes.FieldCache)aSourceFields[((int)i)-1]; //[2.0] -object
                    oNewField = this.NewField();
                    oNewField.CopyFrom(oSourceField, oManager);
                    map.Add(oSourceField, oNewField);
                }
                
                // 2. Now update calculated field references:
                for (i = 1U; i <= k; i++) {
                    oSourceField = (global::Torvoza.Galtenix.Classes.FieldCache)aSourceFields[((int)i)-1]; //[2.0] -object
                    if (!Functions.Empty((object)oSourceField.CalculateField)) {
                        oCalculatedFieldTarget = null;
                        // Linear search for the first source field with a matching FieldNo, which
                        // makes the whole copy quadratic in the field count.
                        for (j = 1U; j <= k; j++) {
                            if (((global::Torvoza.Galtenix.Classes.FieldCache)aSourceFields[((int)j)-1]).FieldNo == oSourceField.CalculateField) { //[2.0] -object
                                oCalculatedFieldTarget = (global::Torvoza.Galtenix.Classes.FieldCache)aSourceFields[((int)j)-1]; //[2.0] -object
                                break;
                            }
                        }
                        
                        if (!Functions.Empty((object)oCalculatedFieldTarget)) {
                            map[oSourceField].CopiedCalculateFieldRef = map[oCalculatedFieldTarget];
                        }
                    }
                }
            }

            // No return value
        }
        
        [CLSCompliant(false)]
        public virtual global::System.Int32 FieldCount {
            get {
                return (int)(Functions.ALen(this.aFields));
            }
        }
        
        /// <summary>
        /// Creates a sibling through the owning group's NewGroupElement and copies this element
        /// into it, so oGroupCache must be set. A non-empty label gets a space and the copy index
        /// appended: "Address" with nCopyIndex 2 becomes "Address 2". An empty label stays empty.
        /// </summary>
        [CLSCompliant(false)]
        public override global::Torvoza.Galtenix.Classes.WindowCacheObject CopyCache(uint nCopyIndex, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager) {
            global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
            global::Torvoza.Galtenix.Classes.GroupElementCache oGroupElement;
            string cText;
            
            cText = "";
            oGroupElement = this.oGroupCache.NewGroupElement();
            oGroupElement.CopyFrom(this, oManager);
            cText = this.cLabel;
            oGroupElement.Label = !Functions.Empty((object)cText) ? cText + " " + Functions.AsString((global::Vulcan.__Usual)nCopyIndex) : "";
            {
                RETURN = oGroupElement;
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        public override global::Vulcan.__Array Children {
            get {
                return this.aFields;
            }
        }
        
        /// <summary>
        /// The setter marks the record changed only when the new value differs under !=, so
        /// reassigning the same value leaves lHasChanged alone.
        /// </summary>
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.ElementType ElementType {
            get {
                return this.oElementType;
            }
            set {
                if (this.oElementType != value) {
                    this.oElementType = value;
                    this.lHasChanged = true;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.FieldCache NewField() {
            global::Torvoza.Galtenix.Classes.FieldCache RETURN = default(global::Torvoza.Galtenix.Classes.FieldCache);
            {
                RETURN = (global::Torvoza.Galtenix.Classes.FieldCache)this.NewChild();
                return RETURN;
            }
        }
        
        [CLSCompliant(false)]
        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public override void SortChildren(params __Usual[] aArgs) {
            if (this.lMustSort) {
                base.SortCacheObjectsArray(this.aFields);
                this.lMustSort=false;
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Vulcan.__Array Fields {
            get {
                return this.aFields;
            }
        }
        
        [CLSCompliant(false)]
        public virtual uint OwnerAlignment {
            get {
                return this.nOwnerAlignment;
            }
            set {
                if (value != this.nOwnerAlignment) {
                    this.lHasChanged = true;
                    this.nOwnerAlignment = (uint)value;
                }
            }
        }
        
        /// <summary>
        /// Moves this element under oNewParent, which must be a GroupCache or the cast throws. The
        /// database row is moved first. If any of the three queries reports failure, the query is
        /// closed and the method returns with the cache unchanged.
        /// </summary>
        [CLSCompliant(false)]
        public override void SetNewParent(global::Torvoza.Galtenix.Classes.WindowCacheObject oNewParent, global::Torvoza.Galtenix.Classes.DynamicCacheManager oManager, Project oProject) {
            Vo.Library.SQLQuery q;
            global::Torvoza.Galtenix.Classes.GroupCache oNewGroup;
            int e;
            string cFlagNo;
            string cGroupNo;
            string cNewGroupElementNo;
            string cOldFlagNo;
            string cOldGroupNo;
            string cOldGroupElementNo;
            
            cNewGroupElementNo = "";
            cFlagNo = "";
            cGroupNo = "";
            cOldFlagNo = "";
            cOldGroupNo = "";
            cOldGroupElementNo = "";
            oNewGroup = (global::Torvoza.Galtenix.Classes.GroupCache)oNewParent;
            cFlagNo = oNewGroup.Flag.FlagNo;
            cGroupNo = oNewGroup.GroupNo;
            // Looks for an element with this element's number already in the target group; the row
            // count decides whether the number must change.
            q = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM " + oManager.GroupElementRelation + " WHERE flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[] {
                        (__Usual)cFlagNo,
                        (__Usual)cGroupNo,
                        (__Usual)this.cGroupElementNo}), (__Usual)false);
            if (!q.Success)
            {
                q.Close();
                return ;
            }
            e = (int)(q.RowCount);
            q.Close();
            // On a clash the database supplies a fresh number: the highest existing number read as
            // an integer plus one, or 10 when MAX is null, returned as text. Example: the target
            // group holds 10 and 11, so the element becomes "12".
            if (e > 0) {
                q = new Vo.Library.SQLQuery(oProject.Connection, "SELECT COALESCE(MAX(group_element_no)::integer+1,10)::text AS group_element_no FROM " + oManager.GroupElementRelation + " WHERE flag_no=? AND group_no=?", new __Array(new __Usual[] {
                            (__Usual)cFlagNo,
                            (__Usual)cGroupNo}), (__Usual)false);
                if (!q.Success)
                {
                    q.Close();
                    return ;
                }
                cNewGroupElementNo = (string)q.FieldGetByName("group_element_no");
                q.Close();
            }
            else {
                cNewGroupElementNo = this.cGroupElementNo;
            }
            // The old keys must be read before oGroupCache is replaced below; they select the row
            // to update and are handed on to the fields.
            cOldFlagNo = this.oGroupCache.Flag.FlagNo;
            cOldGroupNo = this.oGroupCache.GroupNo;
            cOldGroupElementNo = this.cGroupElementNo;
            // Rewrites all three key columns of the existing row in one statement.
            q = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE " + oManager.GroupElementRelation + " SET flag_no=?, group_no=?, group_element_no=? WHERE flag_no=? AND group_no=? AND group_element_no=?", new __Array(new __Usual[] {
                        (__Usual)cFlagNo,
                        (__Usual)cGroupNo,
                        (__Usual)cNewGroupElementNo,
                        (__Usual)cOldFlagNo,
                        (__Usual)cOldGroupNo,
                        (__Usual)cOldGroupElementNo}), (__Usual)false);
            if (!q.Success)
            {
                q.Close();
                return ;
            }
            q.Close();
            this.cGroupElementNo = cNewGroupElementNo;
            this.oGroupCache = oNewGroup;
            uint nFieldCount;

            nFieldCount = Functions.ALen(this.aFields);
            // Each field's NotifyIdToChanged gets the old flag, group and element numbers, since
            // this element's own keys already hold the new ones.
            for (uint i = 1U; i <= nFieldCount; i++) {
                global::Torvoza.Galtenix.Classes.FieldCache oField;

                oField = (global::Torvoza.Galtenix.Classes.FieldCache)this.aFields[((int)i)-1]; //[2.0] -object
                oField.NotifyIdToChanged(cOldFlagNo, cOldGroupNo, cOldGroupElementNo, oManager);
            }
            
            return ;
        }
        
        [CLSCompliant(false)]
        [global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
        public virtual void debug(params __Usual[] aArgs) {
            int i;
            int nFieldCount;

            nFieldCount = (int)(Functions.ALen(this.aFields));
            for (i = 1; i <= nFieldCount; ++i) {
                Functions.__InternalSend(this.aFields[i-1], "debug");
            }
            
            return ;
        }
        
        [CLSCompliant(false)]
        public virtual object[] FieldsAsArray {
            get {
                global::System.Object[] RETURN = default(global::System.Object[]);
                __Array aMyArray;
                {
                    aMyArray = this.aFields;
                	RETURN = (global::System.Object[])(global::System.Object[])global::Library.Functions.ToDotNetArray(aMyArray);
                    return RETURN;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual string FullName {
            get {
                string RETURN = default(string);
                global::Torvoza.Galtenix.Classes.GroupCache oMyGroup;
                global::Torvoza.Galtenix.Classes.FlagCache oMyFlag;
                string cRet;
                
                cRet = "";
                oMyGroup = this.Group;
                oMyFlag = oMyGroup.Flag;
                if (!Functions.Empty((object)oMyFlag.Name))
                {
                    cRet += oMyFlag.Name + " / ";
                }
                
                if (!Functions.Empty((object)oMyGroup.Label))
                {
                    cRet += oMyGroup.Label + " / ";
                }
                
                if (!Functions.Empty((object)this.Label))
                {
                    cRet += this.Label + " / ";
                }
                
                if (Functions.Len(cRet) < 3)
                {
                    RETURN = cRet;
                    return RETURN;
                }
                else
                {
                    RETURN = (string)Functions.SubStr(cRet, 0, Functions.Len(cRet)-2);
                    return RETURN;
                }
            }
        }
        
        [CLSCompliant(false)]
        public virtual global::Torvoza.Galtenix.Classes.GroupCache Group {
            get {
                return this.oGroupCache;
            }
            set {
                this.oGroupCache = value;
            }
        }
        
        [CLSCompliant(false)]
        public virtual string GroupElementNo {
            get {
                return this.cGroupElementNo;
            }
            set {
                this.cGroupElementNo = value;
            }
        }
        
        [CLSCompliant(false)]
        public virtual string HelpText {
            get {
                return this.cHelpText;
            }
            set {
                if (!global::Library.Functions.StrEquals(value, this.cHelpText)) {
                    this.lHasChanged = true;
                    this.cHelpText = value;
                }
            }
        }
        
        [CLSCompliant(false)]
        public override global::Torvoza.Galtenix.Classes.WindowCacheObject Parent {
            get {
                return this.oGroupCache;
            }
        }
        
        [CLSCompliant(false)]
        public override global::Torvoza.Galtenix.Classes.WindowCacheObject NewChild() {
            global::Torvoza.Galtenix.Classes.WindowCacheObject RETURN = default(global::Torvoza.Galtenix.Classes.WindowCacheObject);
            uint nFieldCount;

            global::Torvoza.Galtenix.Classes.FieldCache oNewField;
            oNewField = new FieldCache(this, "", "", "", 0d, (global::Vulcan.__Usual)false, "", (__Array)null, new string[0], 0d, false, "", false, false, "", 0, 0, "field", "", "", "", "", 0, 0, 0u, "", 0);
            oNewField.Type = "l";
            oNewField.IsNew = true;
            global::Torvoza.Galtenix.Classes.FieldCache oField;
            uint i;
            uint nHighest;
            
            nHighest = 0;
            nFieldCount = Functions.ALen(this.aFields);
            for (i = 1U; i <= nFieldCount; i++) {
                oField = (global::Torvoza.Galtenix.Classes.FieldCache)this.aFields[((int)i)-1]; //[2.0] -object
                nHighest = (uint)Math.Max(nHighest, oField.Position);
            }
            
            // Position is set through the property before the append, which also marks the field
            // changed.
            oNewField.Position = (int)nHighest + 1;
            Functions.AAdd(this.aFields, oNewField);
            RETURN = oNewField;
            return RETURN;
        }
        
        [CLSCompliant(false)]
        public override string No {
            get {
                return this.oGroupCache.Flag.FlagNo+this.oGroupCache.GroupNo+this.cGroupElementNo;
            }
        }
        
        [CLSCompliant(false)]
        public virtual string Template {
            get {
                return this.cTemplate;
            }
            set {
                if (!global::Library.Functions.StrEquals(value, this.cTemplate)) {
                    this.lHasChanged = true;
                    this.cTemplate=value;
                }
            }
        }
        
        [CLSCompliant(false)]
        public override void RemoveChild(global::Torvoza.Galtenix.Classes.WindowCacheObject oChild) {
            uint nPosition;
            
            nPosition = Functions.AScan(this.aFields, (global::Vulcan.__Usual)oChild);
            if (nPosition != 0)
            {
                Functions.ADel(this.aFields, nPosition);
                Functions.ASize(this.aFields, Functions.ALen(this.aFields)-1);
            }

            // No return value
        }
    }
}
