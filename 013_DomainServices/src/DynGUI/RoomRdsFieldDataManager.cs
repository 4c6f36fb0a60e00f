/*
 * Manages the room data sheet field values of one room for the dynamic form. Initialize reads all
 * RDSDataWithContext rows of the room through the data reader and hands them to the base class via
 * SetDynGuidData. It then builds one RDSDynamicFieldData wrapper per row whose field is defined in
 * the RDS window cache, keyed by FieldKey. CreateField adds a new row both to the base data and to
 * this cache, while Revert deletes a stored value directly with SQL. The read-only state combines
 * whether a room is loaded, the user's room rights and restricted flag list, the sheet status and
 * the room's deleted flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Domain.Services.DynGUI;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.DynGUI
{
    public class RoomRdsFieldDataManager : FieldDataManager<Room, RDSDataWithContext>, IRoomRdsFieldDataManager
    {
        private readonly IUserPermission userPermission;
        private readonly Infrastructure.ORM.IDbItemBuilder<Room> roomReader;
        private readonly Infrastructure.ORM.IDbItemBuilder<RDSDataWithContext> dataReader;
        /// <summary>
        /// Taken once from the provider at construction, so this field keeps the cache object that
        /// the provider returned at that moment.
        /// </summary>
        private readonly WindowCache rfpWindowCache;

        /// <summary>
        /// Field wrappers keyed by flag, group, group element and field number. The cache is
        /// rebuilt from scratch on every Initialize and is extended by CreateField.
        /// </summary>
        private readonly Dictionary<FieldKey, RDSDynamicFieldData> fieldDataCache = new Dictionary<FieldKey, RDSDynamicFieldData>();

        public RoomRdsFieldDataManager
        (
            IUserPermission userPermission,
            Infrastructure.ORM.IDbItemBuilder<Room> roomReader,
            Infrastructure.ORM.IDbItemBuilder<RDSDataWithContext> dataReader,
            Infrastructure.ORM.Persistence.IDbItemPersister<RDSDataWithContext> persister,
            IWindowCacheProvider cacheProvider,
            Infrastructure.Data.ISqlExecuter sqlExecuter
        ) : base(persister, sqlExecuter)
        {
            this.userPermission = userPermission;
            this.roomReader = roomReader;
            this.dataReader = dataReader;
            this.rfpWindowCache = cacheProvider.RdsWindowCache;
        }

        public override int ItemId
        {
            get
            {
                // Returns 0 while no room is loaded. Revert never sends that 0 to SQL, because it
                // checks HasItem first.
                return Item?.Id ?? 0;
            }
        }

        public override bool MarkElements
        {
            // Requires a loaded room, because Item is dereferenced here without a null check.
            get { return Item.RdsType == RDSStatus.CopiedLocked; }
        }

        public override bool ReadOnly
        {
            // Read-only unless a room is loaded, the user has at least limited room rights, the
            // sheet is not a standard one (its content is the template's) and the room is not
            // deleted; the order puts the null check first.
            get
            {
                if (!HasItem()) { return true; }
                if (!userPermission.RoomRights.HasLimitedPermission()) { return true; }
                if (Item.RdsType == RDSStatus.Standard) { return true; }
                if (Item.Deleted) { return true; }
                return false;
            }
        }

        public override bool HasItem()
        {
            return Item != null;
        }

        public override void LoadById(int id)
        {
            // A missing room throws InvalidOperationException carrying the id. LoadFrom is then
            // not reached, so whatever was loaded before stays loaded.
            Room roomToLoad = roomReader.GetItem(id);

            if (roomToLoad == null)
            {
                throw new InvalidOperationException($"Room with id {id} not found");
            }

            LoadFrom(roomToLoad);
        }

        public override IDynamicFieldData GetField(FieldCache fieldDefinition)
        {
            // Returns only wrappers that are already in the cache. A field with no stored row that
            // has not been created yet returns null, and CreateField is the way to add it.
            FieldKey key = new FieldKey(fieldDefinition);
            if (fieldDataCache.TryGetValue(key, out RDSDynamicFieldData fieldData))
            {
                return fieldData;
            }
            return null;
        }

        public override IDerivedFieldData[] GetAllDerivedData()
        {
            // Selects the derived fields that differ from their standard. Example: a derived field
            // with standard value 5 and current value 5 is skipped unless Overwritten is set,
            // while a current value of 7 is included. object.Equals accepts null on either side,
            // so two nulls count as equal.
            return fieldDataCache.Values
                .Select(fieldData => new { fieldData, derivedFieldData =  fieldData as IDerivedFieldData})
                .Where(a => a.derivedFieldData != null && a.derivedFieldData.IsDerived && 
                        (!object.Equals(a.derivedFieldData.StdValueAsObject, a.derivedFieldData.ValueAsObject) 
                        || a.derivedFieldData.Overwritten))
                .Select(a => a.derivedFieldData)
                .ToArray();            
        }

        public override IDynamicFieldData CreateField(FieldCache fieldDefinition)
        {
            FieldKey key = new FieldKey(fieldDefinition);
            // Duplicates throw, so each key has at most one wrapper here and one data entry added
            // through AddData.
            if(fieldDataCache.ContainsKey(key))
            {
                throw new InvalidOperationException($"Key {key} already exists");
            }
            // The new row copies the four key numbers from the definition and points to the loaded
            // room. Item is null here if no room has been loaded.
            RDSDataWithContext data = new RDSDataWithContext()
            {
                FlagNo = fieldDefinition.FlagNo,
                GroupNo = fieldDefinition.GroupNo,
                GroupElementNo = fieldDefinition.GroupElementNo,
                FieldNo = fieldDefinition.FieldNo,
                Room = Item
            };
            // Registers the row with the base class first. The wrapper built next shares this same
            // data object.
            AddData(key, data);

            RDSDynamicFieldData fieldData = new RDSDynamicFieldData(this, fieldDefinition, Item, data, userPermission);
            fieldDataCache.Add(key, fieldData);
            return fieldData;
        }

        public override IDynamicFieldData[] GetAsArray(string flagNo)
        {
            // A linear scan over the cache, filtered by flag number. An unknown flag gives an
            // empty array.
            return fieldDataCache.
                Where(fieldData => fieldData.Key.FlagNo == flagNo).
                Select(fieldData => fieldData.Value).
                ToArray();
        }

        public override bool FlagIsReadOnly(string flagNo)
        {
            // The flag restriction only narrows an editable form. Example: with the restriction on
            // and the form editable, a flag is read-only unless it is listed in RdsFlags. If the
            // form itself is read-only, every flag is read-only.
            if (userPermission.IsRDSFlagRestricted && !ReadOnly)
            {
                return !userPermission.RdsFlags.Contains(flagNo);
            }
            return ReadOnly;
        }

        internal void Revert(string flagNo, string groupNo, string groupElementNo, string fieldNo)
        {
            // Without a room the call does nothing. With a room, the stored row for exactly that
            // field of this room is deleted at once rather than through the persister, and the
            // wrapper cache is left as it is.
            if (HasItem())
            { 
                SqlExecuter.Query("DELETE FROM rfp_data_room where room = :roomId AND flag_no =:flagNo AND group_no = :groupNo AND group_element_no = :groupElementNo AND field_no = :fieldNo")
                    .Arg("roomId", ItemId)
                    .Arg("flagNo", flagNo)
                    .Arg("groupNo", groupNo)
                    .Arg("groupElementNo", groupElementNo)
                    .Arg("fieldNo", fieldNo)
                    .ExecuteNonQuery();
            }
        }

        protected override void Initialize(Room item)
        {
            // Loads every RDS row whose room id equals the id of the given room.
            IEnumerable<RDSDataWithContext> data = dataReader
                .Filter(f => f.Where(r => r.Room.Id).IsEqualTo(item.Id))
                .Get();

            // SetDynGuidData has to run before PopulateFieldData, which builds the wrappers by
            // iterating DynGuiData.
            SetDynGuidData(data);
            PopulateFieldData();
        }

        protected override void Refresh(Room item)
        {
            // Refresh is a full reload: the rows are read again and every wrapper is rebuilt.
            Initialize(item);
        }

        private void PopulateFieldData()
        {
            // Cleared first so that wrappers of a previously loaded room do not remain.
            fieldDataCache.Clear();
            foreach (var item in DynGuiData)
            {
                FieldKey key = item.Key;
                RDSDataWithContext data = item.Value;

                FieldCache fieldDefinition = rfpWindowCache.GetField(key.FlagNo, key.GroupNo, key.GroupElementNo, key.FieldNo);
                // Rows whose field has no definition in the window cache get no wrapper. GetField
                // therefore returns null for them, although DynGuiData still holds the row.
                if (fieldDefinition != null)
                {
                    RDSDynamicFieldData fieldData = new RDSDynamicFieldData(this, fieldDefinition, Item, data, userPermission);
                    fieldDataCache.Add(key,fieldData);
                }
            }
        }
    }
}
