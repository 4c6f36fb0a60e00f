/*
 * Field manager for reports that keeps two dictionaries under the same FieldKey: the ReportData
 * records and the ReportFieldData objects shown on the form. CreateField adds to both, GetField
 * reads the field dictionary, and GetOrCreateField combines the two. Initialize rebuilds the field
 * dictionary from the records through the WindowCache, which SetFlagCacheForReport must have
 * created first. Loading, saving, derived data and change tracking answer with empty or constant
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.ORM.Persistence;

    public class ReportFieldDataManager: IReportFieldDataManager
    {
        private readonly Dictionary<FieldKey, ReportData> dynGuiData;
        private readonly Dictionary<FieldKey, ReportFieldData> fieldDataCache;

        public ReportFieldDataManager()
        {
            this.dynGuiData = new Dictionary<FieldKey, ReportData>();
            this.fieldDataCache = new Dictionary<FieldKey, ReportFieldData>();
        }

        #region Properties
        public Report Item { get; set; }

        /// <summary>
        /// Without an Item the manager is read-only and ItemId is 0.
        /// </summary>
        public bool ReadOnly { get { return !this.HasItem(); } }
        public bool MarkElements { get { return false; } }
        public int ItemId { get { return this.Item?.Id ?? 0 ; } }

        #endregion

        #region Implementation of IFieldDataManager

        public bool FlagIsReadOnly(string no)
        {
            return false;
        }

        public bool HasAnyFieldDataChanged()
        {
            return false;
        }

        public bool HasItem()
        {
            return this.Item != null;
        }

        public Infrastructure.DynGUI.MarkType GetMarkTypeIfFlagHasAny(string flagNo)
        {
            return Infrastructure.DynGUI.MarkType.Standard;
        }

        public IDynamicFieldData[] GetAsArray(string flagNo)
        {
            // Matches FlagNo by ordinal string equality. The order follows the dictionary's
            // enumeration, and no match gives an empty array.
            return this.fieldDataCache.Where(fieldData => fieldData.Key.FlagNo == flagNo).Select(fieldData => fieldData.Value).ToArray();
        }

        public object[] GetAsArrayVulcan(string flagNo)
        {
            var result = this.GetAsArray(flagNo);
            return result;
        }

        public IDerivedFieldData[] GetAllDerivedData()
        {
            return new IDerivedFieldData[0];
        }

        /// <summary>
        /// Returns the existing field if there is one and creates it otherwise, so repeated calls
        /// with the same definition return the same object.
        /// </summary>
        public IDynamicFieldData GetOrCreateField(FieldCache field)
        {
            IDynamicFieldData returnValue = this.GetField(field);

            if (returnValue != null)
            {
                return returnValue;
            }

            return this.CreateField(field);
        }

        public IDynamicFieldData GetField(FieldCache fieldDefinition)
        {
            // The FieldCache serves as an IFieldKey here, so the lookup uses only its four
            // numbers.
            var key = new FieldKey(fieldDefinition);
            ReportFieldData returnValue;
            if (this.fieldDataCache.TryGetValue(key, out returnValue))
            {
                return returnValue;
            }

            return null;
        }

        public IDynamicFieldData CreateField(FieldCache fieldDefinition)
        {
            var key = new FieldKey(fieldDefinition);

            // A field that already exists for the key throws before either dictionary is changed.
            if (this.fieldDataCache.ContainsKey(key))
            {
                throw new InvalidOperationException($"Key {key} already exists");
            }

            // The record is tied to the current Item, which is null if no report has been set.
            var data = new ReportData
            {
                FlagNo = fieldDefinition.FlagNo,
                GroupNo = fieldDefinition.GroupNo,
                GroupElementNo = fieldDefinition.GroupElementNo,
                FieldNo = fieldDefinition.FieldNo,
                Report = Item
            };

            this.AddData(key, data);

            var field = new ReportFieldData(fieldDefinition);

            this.fieldDataCache.Add(key, field);

            return field;
        }

        public object[] GetAllDerivedDataVulcan()
        {
            var result = this.GetAllDerivedData();
            return result;
        }

        public void LoadById(int id)
        {
            return;
        }

        /// <summary>
        /// Reports success without persisting anything.
        /// </summary>
        public bool Save()
        {
            return true;
        }

        #endregion

        #region Implementation of IReportFieldDataManager

        public void SetFlagCacheForReport(FlagCache reportFlag)
        {
            // Each call replaces the WindowCache with a new one that holds only this flag, so
            // Initialize no longer finds fields of an earlier flag.
            WindowCache = new WindowCache("Report", true);

            WindowCache.AddFlag(reportFlag);
        }

        public WindowCache WindowCache { get; private set; }

        #endregion

        #region protected methods
        protected void Initialize(Report item)
        {
            this.fieldDataCache.Clear();
            foreach (var data in this.dynGuiData)
            {
                FieldKey key = data.Key;
                // Records whose field is not in the WindowCache get no field object and are
                // skipped. If WindowCache is still null, this line throws NullReferenceException.
                FieldCache field = this.WindowCache.GetField(key.FlagNo, key.GroupNo, key.GroupElementNo, key.FieldNo);
                if (field != null)
                {
                    var fieldData = new ReportFieldData(field);
                    this.fieldDataCache.Add(key, fieldData);
                }
            }
        }

        #endregion

        #region methods

        private void AddData(IFieldKey fieldKey, ReportData data)
        {
            this.dynGuiData.Add(this.ToFieldKey(fieldKey), data);
        }

        private FieldKey ToFieldKey(IFieldKey fieldKey)
        {
            return fieldKey as FieldKey ?? new FieldKey(fieldKey);
        }

        #endregion
    }
}
