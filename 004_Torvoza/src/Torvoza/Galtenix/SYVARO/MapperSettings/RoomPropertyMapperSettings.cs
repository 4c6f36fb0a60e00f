/*
 * Supplies room-related lookup lists and the RDS window cache from the project that
 * ProjectBase.CurrentInstance points to when each property is read. Nothing is cached here, so
 * every access reads the project's cache again; two of the properties also narrow and order their
 * items.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.DynGui;
using Torvoza.Galtenix.Classes;
using EquipmentListType = Domain.EquipmentListType;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class RoomPropertyMapperSettings : IRoomPropertyMapperSettings
    {
        public IList<RoomLevel> RoomLevel
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<RoomLevel>(); }
        }

        public IList<RoomCoreField> RoomCoreFields
        {
            get {return ProjectBase.CurrentInstance.Cache.Items<RoomCoreField>();}
        }

        public IList<RoomMeasurementField> RoomMeasurementFields
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<RoomMeasurementField>(); }
        }

        public IList<GaltenixUser> Users
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<GaltenixUser>(); }
        }

        public WindowCache RdsCache
        {
            get { return ProjectBase.CurrentInstance.AppData.RdsWindowCache; }
        }

        public IList<EquipmentListType> EquipmentListTypes
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>(); }
        }

        public IList<EquipmentListCategory> EquipmentListCategories
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<EquipmentListCategory>(); }
        }

        public IList<RoomGroupType> RoomGroupTypes
        {
            get { return ProjectBase.CurrentInstance.Cache.Items<RoomGroupType>(); }
        }

        public IEnumerable<RoomFunctionStructureName> RoomLevelNames
        {
            // Lazily evaluated: the project filter and the ordering by Position run only when the
            // result is enumerated, comparing ProjectId with the Number of whichever project is
            // current at that time.
            get
            {
                return
                    ProjectBase.CurrentInstance.Cache.Items<RoomFunctionStructureName>()
                               .Where(x => x.ProjectId == ProjectBase.CurrentInstance.Number)
                               .OrderBy(x => x.Position);
            }
        }

        public IList<CompositeAttribute> CompositeAttributes
        {
            // Keeps attributes whose TargetType equals the lower-cased name NameToTypeMapping
            // gives for Room. The comparison is case-sensitive, so a TargetType stored in other
            // casing is dropped. The result is ordered by Position and copied into a list at
            // access time.
            get
            {
                return
                    ProjectBase.CurrentInstance.Cache.Items<CompositeAttribute>()
                               .Where(compositeAttribute => compositeAttribute.TargetType == NameToTypeMapping.GetNameForType(typeof(Room)).ToLowerInvariant()).OrderBy(compositeAttribute => compositeAttribute.Position).ToList();
            }
        }
    }
}
