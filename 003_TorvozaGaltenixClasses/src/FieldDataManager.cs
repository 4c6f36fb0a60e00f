/*
 * Keeps the field values of one item, grouped by flag number, in an array of [flag, values]
 * entries. That array is filled lazily from an SQL query, with one abstract Create call per row,
 * and subclasses read it through the abstract Get. Setting Item empties the array and clears
 * lDataLoaded, so the next _Get runs _LoadFromQuery again for the new item. Lookups by flag,
 * group, element and field, mark-type checks and derived-value checks all walk the same entries.
 * Changes are written back either value by value with Save, which afterwards drops values still
 * new, or by the static SaveOptimized, which joins the save queries of several managers into one
 * statement and reports success to each value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Infrastructure.DynGUI;
using Vo.Library;
using Vulcan;
using RT = VulcanRTFuncs.Functions;
using Lib = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
    public abstract class FieldDataManager : IFieldDataManager
    {
        /// <summary>
        /// The item whose values are loaded; it is null until Item is set, and both ItemId and
        /// ReadOnly dereference it.
        /// </summary>
        protected DBItem oItem;
        protected Project oProject;
        /// <summary>
        /// Each element is a two-element array: the flag number, then an array of the
        /// DynamicFieldData values under that flag. _Append keeps one entry per flag, e.g.
        /// appending values of flags "A", "B", "A" gives {{"A",{v1,v3}},{"B",{v2}}}.
        /// </summary>
        private __Array aDynamicFieldData;
        /// <summary>
        /// Set only after a non-empty query ran successfully; an empty or failed query leaves it
        /// false, so each later _Get queries again.
        /// </summary>
        protected bool lDataLoaded;

        public FieldDataManager(Project oProject)
        {
            aDynamicFieldData = new __Array(new __Usual[0]);
            lDataLoaded = false;
            this.oProject = oProject;
        }

        public abstract DynamicFieldData Create(SQLQuery oQuery);
        public abstract DynamicFieldData Create(FieldCache oFieldCache);
        public abstract __Array Get(string cFlagNo);
        public abstract bool MarkElements { get; }

        /// <summary>
        /// Loads the item with this id as the manager's item; the managers that the data-sheet
        /// controls load by id override it.
        /// </summary>
        public virtual void LoadById(int nID)
        {
            throw new NotSupportedException(GetType().Name + " is not loaded by id");
        }

        /// <summary>
        /// These helpers take the 1-based Vulcan position and pass zero-based indices to
        /// __GetElement: ii = 1 reads {0, 0}, the flag of the first entry; DataAt reads {ii-1, 1},
        /// that entry's values, and ItemAt reads one value of a values array.
        /// </summary>
        private static __Usual FlagNoAt(__Array aData, uint ii)
        {
            return aData.__GetElement(new int[] { (int)ii - 1, 0 });
        }

        private static __Array DataAt(__Array aData, uint ii)
        {
            return (__Array)aData.__GetElement(new int[] { (int)ii - 1, 1 });
        }

        private static DynamicFieldData ItemAt(__Array aData, uint ii)
        {
            return (DynamicFieldData)__Usual.ToObject(aData.__GetElement(new int[] { (int)ii - 1 }));
        }

        /// <summary>
        /// Loads on first use with the query and parameters the caller supplies, then returns the
        /// values array of the first entry whose flag equals cFlagNo. That is the array stored in
        /// the entry, so adding to it changes the manager's data, as _Append relies on.
        /// </summary>
        public virtual __Array _Get(string cFlagNo, string cQuery, __Array aParams)
        {
            // Load Data
            if (!lDataLoaded)
            {
                _LoadFromQuery(cQuery, aParams);
            }

            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                if (FlagNoAt(aDynamicFieldData, ii) == (__Usual)cFlagNo)
                {
                    return DataAt(aDynamicFieldData, ii);
                }
            }
            // An unknown flag, or no data at all, yields a new empty array, never null.
            return new __Array(new __Usual[0]);
        }

        public virtual void _LoadFromQuery(string cQuery, __Array aParams)
        {
            // Clearing comes first, so an empty or failed query leaves the manager with no values
            // rather than with those of a previous load.
            ClearDynamicFieldData();
            if (RT.Empty((__Usual)cQuery))
            {
                return;
            }
            SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, (__Usual)false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }

            while (!oQuery.EOF)
            {
                Create(oQuery);
                oQuery.Skip(1);
            }
            oQuery.Close();
            lDataLoaded = true;
        }

        public virtual bool HasItem()
        {
            return oItem != null;
        }

        /// <summary>
        /// Throws NullReferenceException while oItem is null; check HasItem before reading it.
        /// </summary>
        public virtual int ItemId
        {
            get
            {
                return oItem.ID;
            }
        }

        /// <summary>
        /// Files a value under its flag, appending to the existing entry or adding a new entry at
        /// the end, and returns the same object.
        /// </summary>
        public virtual DynamicFieldData _Append(DynamicFieldData oFD)
        {
            if (oFD is DynamicDerivedFieldData)
            {
                DynamicDerivedFieldData oDFD = (DynamicDerivedFieldData)oFD;
                // A derived value that is still marked Derived, or is new, gets Overwritten set,
                // which later makes GetAllDerivedDataImpl report it even when Value equals
                // StdValue.
                if (oDFD.IsDerived && (oDFD.MarkType == Infrastructure.DynGUI.MarkType.Derived || oDFD.IsNew))
                {
                    oDFD.Overwritten = true;
                }
            }

            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                if (FlagNoAt(aDynamicFieldData, ii) == (__Usual)oFD.FlagNo)
                {
                    RT.AAdd(DataAt(aDynamicFieldData, ii), new __Usual((object)oFD));
                    return oFD;
                }
            }

            RT.AAdd(aDynamicFieldData, (__Usual)new __Array(new __Usual[] { (__Usual)oFD.FlagNo, (__Usual)new __Array(new __Usual[] { new __Usual((object)oFD) }) }));

            return oFD;
        }

        // Clear DynamicFieldData
        protected virtual void ClearDynamicFieldData()
        {
            aDynamicFieldData = new __Array(new __Usual[0]);
        }

        /// <summary>
        /// Passes oItem to InitializeSettings of every loaded value across all flags; it loads
        /// nothing itself.
        /// </summary>
        public virtual void ReInitializeSettings(DBItem oItem)
        {
            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                __Array aData = DataAt(aDynamicFieldData, ii);
                uint nData = RT.ALen(aData);
                for (uint jj = 1; jj <= nData; jj++)
                {
                    DynamicFieldData oData = ItemAt(aData, jj);
                    oData.InitializeSettings(oItem);
                }
            }
        }

        /// <summary>
        /// Deletes every value under the group element's flag whose group number and element number
        /// both match; other flags are untouched.
        /// </summary>
        public virtual void RemoveGroupElement(GroupElementCache oGEC)
        {
            string cFlagNo = oGEC.Group.Flag.FlagNo;
            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                if (FlagNoAt(aDynamicFieldData, ii) == (__Usual)cFlagNo)
                {
                    __Array aData = DataAt(aDynamicFieldData, ii);
                    uint nData = RT.ALen(aData);
                    for (uint jj = 1; jj <= nData; jj++)
                    {
                        DynamicFieldData oData = ItemAt(aData, jj);
                        if (oData.GroupNo == oGEC.Group.GroupNo && oData.GroupElementNo == oGEC.GroupElementNo)
                        {
                            // ADel shifts the later values down one place and ASize trims the
                            // freed last slot; jj-- makes the loop look again at the value that
                            // moved into position jj. E.g. with three values and a match at 2, the
                            // array becomes two long and position 2 is checked again.
                            RT.ADel(aData, jj);
                            nData = nData - 1;
                            RT.ASize(aData, nData);
                            jj--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the loaded data holds a value for that group element, searching only the
        /// first entry with the element's flag.
        /// </summary>
        public virtual bool ContainsDataOfGroupElement(GroupElementCache oGEC)
        {
            if (oGEC == null)
            {
                return false;
            }
            if (!lDataLoaded)
            {
                // The result of Get is discarded; the call is made only while nothing is loaded,
                // leaving any loading to the subclass's Get.
                Get("");
            }

            string cFlagNo = oGEC.Group.Flag.FlagNo;
            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                if (FlagNoAt(aDynamicFieldData, ii) == (__Usual)cFlagNo)
                {
                    __Array aData = DataAt(aDynamicFieldData, ii);
                    uint nData = RT.ALen(aData);
                    for (uint jj = 1; jj <= nData; jj++)
                    {
                        DynamicFieldData oData = ItemAt(aData, jj);
                        if (oData.GroupNo == oGEC.Group.GroupNo && oData.GroupElementNo == oGEC.GroupElementNo)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        public virtual IDynamicFieldData CreateField(FieldCache oFieldCache)
        {
            IDynamicFieldData o = Create(oFieldCache);

            return o;
        }

        public virtual bool DataLoaded
        {
            get
            {
                return lDataLoaded;
            }
        }

        public virtual object[] GetAsArrayVulcan(string cFlagNo)
        {
            return Lib.ToDotNetArray(Get(cFlagNo));
        }

        /// <summary>
        /// Searches the values Get returns for the flag; the first value matching all four keys
        /// wins, and null means none matched.
        /// </summary>
        public virtual DynamicFieldData Get(string cFlagNo, string cGroupNo, string cElementNo, string cField)
        {
            __Array aResult = Get(cFlagNo);

            uint nLen = RT.ALen(aResult);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                DynamicFieldData o = ItemAt(aResult, ii);
                if (o.FlagNo == cFlagNo && o.GroupNo == cGroupNo && o.GroupElementNo == cElementNo && o.FieldNo == cField)
                {
                    return o;
                }
            }

            return null;
        }

        // Get all Fields of a FlagNo
        public virtual __Array GetAllData(params __Usual[] aArgs)
        {
            // Any arguments are ignored. Get("NA") is called only for its side effect while
            // nothing is loaded, then the values of every flag are copied into one flat list in
            // entry order.
            if (!lDataLoaded)
            {
                Get("NA");
            }
            __Array aList = new __Array(new __Usual[0]);

            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                Lib.AAppend(aList, DataAt(aDynamicFieldData, ii));
            }

            return aList;
        }

        // returns all data defined in this manager that was derived and
        // changed by the user
        public virtual __Array GetAllDerivedDataImpl(params __Usual[] aArgs)
        {
            // A derived value is reported when its value differs from StdValue under the inexact
            // Vulcan comparison or when _Append marked it Overwritten; values that are not
            // DynamicDerivedFieldData are skipped.
            __Array aChanged = new __Array(new __Usual[0]);
            __Array aData = GetAllData(new __Usual[0]);
            uint nLen = RT.ALen(aData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                DynamicFieldData oData = ItemAt(aData, ii);
                if (oData is DynamicDerivedFieldData)
                {
                    DynamicDerivedFieldData oDerivedField = (DynamicDerivedFieldData)oData;
                    if (oDerivedField.IsDerived && (__Usual.__InexactNotEquals(oDerivedField.StdValue, oDerivedField.Value) || oDerivedField.Overwritten))
                    {
                        RT.AAdd(aChanged, new __Usual((object)oData));
                    }
                }
            }

            return aChanged;
        }

        /// <summary>GetAllDerivedDataImpl under the name the article and data sheet windows call.</summary>
        public virtual __Array GetAllDerivedData() => GetAllDerivedDataImpl(new __Usual[0]);

        public virtual object[] GetAllDerivedDataVulcan()
        {
            return Lib.ToDotNetArray(GetAllDerivedDataImpl(new __Usual[0]));
        }

        public virtual DBItem Item
        {
            get
            {
                return oItem;
            }
            // Changing the item discards all loaded values, including unsaved changes, and clears
            // lDataLoaded, so the next _Get loads the new item's data.
            set
            {
                aDynamicFieldData = new __Array(new __Usual[0]);
                lDataLoaded = false;
                oItem = value;
            }
        }

        public virtual IDynamicFieldData GetField(FieldCache oFieldCache)
        {
            IDynamicFieldData oField = Get(oFieldCache.FlagNo, oFieldCache.GroupNo, oFieldCache.GroupElementNo, oFieldCache.FieldNo);

            return oField;
        }

        public virtual Infrastructure.DynGUI.MarkType GetMarkTypeIfFlagHasAny(string cFlagNo)
        {
            // Returns the mark type of the first value under the flag whose mark type is in the
            // list. It returns Infrastructure.DynGUI.MarkType.None if none match or the flag has no data.
            return GetMarkTypeIfFlagHasAnyWithMarkType(cFlagNo, new __Array(new __Usual[] { new __Usual((object)Infrastructure.DynGUI.MarkType.Derived), new __Usual((object)Infrastructure.DynGUI.MarkType.Changed), new __Usual((object)Infrastructure.DynGUI.MarkType.Zone) }));
        }

        public virtual bool HasAnyWithMark(string cFlagNo)
        {
            // Uses the same Derived, Changed and Zone list as GetMarkTypeIfFlagHasAny and reduces
            // the result to a bool.
            return GetMarkTypeIfFlagHasAnyWithMarkType(cFlagNo, new __Array(new __Usual[] { new __Usual((object)Infrastructure.DynGUI.MarkType.Derived), new __Usual((object)Infrastructure.DynGUI.MarkType.Changed), new __Usual((object)Infrastructure.DynGUI.MarkType.Zone) })) != Infrastructure.DynGUI.MarkType.None;
        }

        public virtual bool HasAnyWithMarkType(string cFlagNo, __Array aMarkTypes)
        {
            return GetMarkTypeIfFlagHasAnyWithMarkType(cFlagNo, aMarkTypes) != Infrastructure.DynGUI.MarkType.None;
        }

        public virtual DynamicFieldData GetFieldVulcan(FieldCache oFieldCache)
        {
            return Get(oFieldCache.FlagNo, oFieldCache.GroupNo, oFieldCache.GroupElementNo, oFieldCache.FieldNo);
        }

        /// <summary>
        /// Values are tried in order, and for each value the mark types in list order; the first
        /// value whose type is in the list decides. E.g. values typed None, Changed, Derived with
        /// the default list give Changed.
        /// </summary>
        private Infrastructure.DynGUI.MarkType GetMarkTypeIfFlagHasAnyWithMarkType(string cFlagNo, __Array aMarkTypes)
        {
            __Array aData = Get(cFlagNo);
            uint nData = RT.ALen(aData);
            uint nMarkTypes = RT.ALen(aMarkTypes);
            for (uint ii = 1; ii <= nData; ii++)
            {
                DynamicFieldData oFieldData = ItemAt(aData, ii);
                for (uint jj = 1; jj <= nMarkTypes; jj++)
                {
                    if (new __Usual((object)oFieldData.MarkType) == aMarkTypes.__GetElement(new int[] { (int)jj - 1 }))
                    {
                        return oFieldData.MarkType;
                    }
                }
            }

            return Infrastructure.DynGUI.MarkType.None;
        }

        public virtual bool Save()
        {
            // An empty flag number selects every flag.
            return Save(string.Empty);
        }

        /// <summary>Whether Save(cFlagNo) saves the entry of flag uEntryFlagNo (see Save).</summary>
        private bool SavesFlag(__Usual uEntryFlagNo, string cFlagNo)
        {
            // An entry is saved when SkipSavingFlag does not exclude its flag and either no flag
            // was given or the flag equals the given one.
            return !SkipSavingFlag((string)uEntryFlagNo) && (RT.Empty((__Usual)cFlagNo) || uEntryFlagNo == (__Usual)cFlagNo);
        }

        /// <summary>
        /// Saves the values of the selected flags one by one and returns false if any save fails.
        /// </summary>
        public virtual bool Save(string cFlagNo)
        {
            bool lSuccess = true;
            // With no entries there is nothing to save or prune, and the result is true.
            if (RT.ALen(aDynamicFieldData) == 0)
            {
                return true;
            }

            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                if (SavesFlag(FlagNoAt(aDynamicFieldData, ii), cFlagNo))
                {
                    __Array aData = DataAt(aDynamicFieldData, ii);
                    uint nData = RT.ALen(aData);
                    for (uint jj = 1; jj <= nData; jj++)
                    {
                        DynamicFieldData oData = ItemAt(aData, jj);
                        // Because of &&, once one save fails, Save is not called on any remaining
                        // value.
                        lSuccess = lSuccess && oData.Save();
                    }
                }
            }

            // Keep only the entries that are no longer new
            __Array aRemaining = new __Array(new __Usual[0]);
            // Runs over every entry. Values still new are dropped only from entries that were
            // saved without any failure, and any entry left empty is dropped too.
            for (uint ii = 1; ii <= nLen; ii++)
            {
                __Array aEntry = (__Array)aDynamicFieldData.__GetElement(new int[] { (int)ii - 1 });
                __Array aData = (__Array)aEntry.__GetElement(new int[] { 1 });
                // After any failure lSaved is false for every entry, so nothing is pruned and all
                // values stay in the manager.
                bool lSaved = lSuccess && SavesFlag(FlagNoAt(aDynamicFieldData, ii), cFlagNo);
                uint nData = RT.ALen(aData);
                __Array aKept = new __Array(new __Usual[0]);
                for (uint jj = 1; jj <= nData; jj++)
                {
                    DynamicFieldData oData = ItemAt(aData, jj);
                    if (!oData.IsNew || !lSaved)
                    {
                        RT.AAdd(aKept, new __Usual((object)oData));
                    }
                }
                if (!RT.Empty((__Usual)aKept))
                {
                    RT.AAdd(aRemaining, (__Usual)new __Array(new __Usual[] { aEntry.__GetElement(new int[] { 0 }), (__Usual)aKept }));
                }
            }
            aDynamicFieldData = aRemaining;
            return lSuccess;
        }

        /// <summary>
        /// Hook for subclasses to exclude flags from Save; the base excludes none. SaveOptimized
        /// does not consult it.
        /// </summary>
        protected virtual bool SkipSavingFlag(string cFlagNo)
        {
            return false;
        }

        /// <summary>
        /// Gathers the values that changed, are new or are deleted from every manager given, and
        /// runs their save queries as one statement on the connection of oProject. Query texts are
        /// joined with "; ", and their parameters and empty-to-null flags are appended in the same
        /// order, so parameter positions follow the query order. Unlike Save, it removes no values
        /// from the managers.
        /// </summary>
        public static SaveResult SaveOptimized(IEnumerable<FieldDataManager> oManagers, Project oProject)
        {
            // Save in one query
            StringBuilder sbSaveQuery = new StringBuilder();

            __Array aQueryParams = new __Array(new __Usual[0]);
            __Array aReplaceEmptyWithNull = new __Array(new __Usual[0]);
            QueryInfo qi;

            // Stays true only until the first query is gathered; if it is still true afterwards,
            // NO_CHANGES is returned without a database call.
            bool lChanged = true;
            List<Tuple<DynamicFieldData, QueryInfo>> aSavedData = new List<Tuple<DynamicFieldData, QueryInfo>>();
            foreach (FieldDataManager oManager in oManagers)
            {
                uint nLen = RT.ALen(oManager.aDynamicFieldData);
                for (uint ii = 1; ii <= nLen; ii++)
                {
                    __Array aData = DataAt(oManager.aDynamicFieldData, ii);
                    uint nData = RT.ALen(aData);
                    for (uint jj = 1; jj <= nData; jj++)
                    {
                        DynamicFieldData oData = ItemAt(aData, jj);
                        if (oData.HasChanged || oData.IsNew || oData.IsDeleted)
                        {
                            qi = oData.GetSaveQueryInfo();
                            // A new value that is marked deleted gives no query: nothing to write.
                            if (qi == null)
                            {
                                continue;
                            }

                            // Build query
                            sbSaveQuery.Append(qi.Query);
                            sbSaveQuery.Append("; ");

                            // Build params
                            Lib.AAppend(aQueryParams, qi.Params);
                            Lib.AAppend(aReplaceEmptyWithNull, qi.ReplaceEmptyWithNull);

                            lChanged = false;
                            aSavedData.Add(new Tuple<DynamicFieldData, QueryInfo>(oData, qi));
                        }
                    }
                }
            }

            if (lChanged)
            {
                return SaveResult.NO_CHANGES;
            }

            // Save updates and inserts
            SQLQuery oSaveQuery = new SQLQuery(oProject.Connection, sbSaveQuery.ToString(), aQueryParams, (__Usual)aReplaceEmptyWithNull);
            // On failure, OnSaveSuccess is called for no value.
            if (!oSaveQuery.Success)
            {
                oSaveQuery.Close();
                return SaveResult.SAVE_FAILURE;
            }
            oSaveQuery.Close();

            // Each value is passed the QueryInfo it produced, in the order the values were
            // gathered.
            foreach (Tuple<DynamicFieldData, QueryInfo> oQueryData in aSavedData)
            {
                oQueryData.Item1.OnSaveSuccess(oQueryData.Item2);
            }

            return SaveResult.SAVE_SUCCESS;
        }

        /// <summary>
        /// Runs the static SaveOptimized for this manager alone, using its own project.
        /// </summary>
        public SaveResult SaveOptimized()
        {
            List<FieldDataManager> oManagers = new List<FieldDataManager>();
            oManagers.Add(this);
            return SaveOptimized(oManagers, oProject);
        }

        /// <summary>
        /// A value that is only new does not count here, though SaveOptimized would still write it.
        /// </summary>
        public virtual bool HasAnyFieldDataChanged()
        {
            uint nLen = RT.ALen(aDynamicFieldData);
            for (uint ii = 1; ii <= nLen; ii++)
            {
                __Array aData = DataAt(aDynamicFieldData, ii);
                uint nData = RT.ALen(aData);
                for (uint jj = 1; jj <= nData; jj++)
                {
                    DynamicFieldData oData = ItemAt(aData, jj);
                    if (oData.HasChanged || oData.IsDeleted)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual bool ReadOnly
        {
            get
            {
                // Like ItemId, this throws while oItem is null; it is true when the item is not
                // editable.
                return !oItem.Editable;
            }
        }

        public virtual bool FlagIsReadOnly(string cFlagNo)
        {
            // The base does not look at the flag, so every flag shares the item's read-only state.
            return ReadOnly;
        }
    }
}
