/*
 * A field on a room's RDS form whose value may come from a standard, a zone or the room itself.
 * The constructor loads the current value, sets the standard value and computes Overwritten. It
 * then picks the mark, tooltip and read-only state from the data source and the room's RDS status.
 * Revert goes through the owning manager.
 */
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure.DynGUI;
    using Infrastructure.Extensions;
    using Languages;

    public class RDSDynamicFieldData : DerivableDynamicFieldData
    {
        #region Constants

        private const string DataTableZone = "rfp_data_zone";
        private const string DataTableRoom = "rfp_data_room";
        private const string DataTableStdRoom = "rfp_data_std_room";
        private const string DataTableLog = "changed";

        #endregion

        #region Fields

        private readonly RoomRdsFieldDataManager owner;

        #endregion

        #region Constructors and Destructors

        public RDSDynamicFieldData(
            RoomRdsFieldDataManager owner,
            FieldCache fieldCache,
            Room room,
            RDSDataWithContext data,
            IUserPermission userPermission)
            : base(fieldCache, data)
        {
            this.owner = owner;
            this.RoomId = room.Id;
            
            if (room.RdsType == RDSStatus.Derived)
            {
                this.IsDerived = true;
            }

            this.SetObjectValue(data);
            if (data.HasStdData)
            {
                this.SetDerivedObjectValue(data);
            }
            else
            {
                // Without standard data the current value doubles as the standard, so Overwritten
                // comes out false.
                this.SetStandardValue(this.ValueAsObject);
            }

            // object.Equals compares boxed values by value. This runs before the zone branch, so a
            // zone-sourced field on a room that is not derived keeps Overwritten false.
            this.Overwritten = this.IsDerived && !object.Equals(this.ValueAsObject, this.StdValueAsObject);

            // A deleted room, or a user without at least limited room rights, makes the field
            // read-only.
            if (room.Deleted || !userPermission.RoomRights.HasLimitedPermission())
            {
                this.ReadOnly = true;
            }

            var hasStd = false;

            // Zone data takes precedence: the field becomes derived and read-only, and its tooltip
            // shows the zone type and zone.
            if (data.Source.TechnicalEquals(DataTableZone))
            {
                this.IsDerived = true;
                this.MarkType = MarkType.Zone;
                this.ToolTipText = data.ZoneType + ": " + data.Zone;
                this.ReadOnly = true;
            }
            else if (this.IsDerived)
            {
                if (data.Source.TechnicalEquals(DataTableRoom))
                {
                    this.MarkType = MarkType.Derived;
                    this.ToolTipText = Language.GetLang("LANG_ORIGINAL_VALUE") + ": ''";
                }
                else
                {
                    hasStd = true;
                }

                if (data.HasStdData)
                {
                    // With standard data, this tooltip replaces the empty original-value text set
                    // for room data and shows the standard value's display text.
                    this.ToolTipText = Language.GetLang("LANG_ORIGINAL_VALUE") + ": '" +
                                       this.DisplayValue(this.StdValueAsObject) + "'";
                }
                else if (hasStd)
                {
                    this.SetStandardValue(this.ValueAsObject);
                }
            }
            else if (data.Source.TechnicalEquals(DataTableLog))
            {
                this.MarkType = MarkType.Changed;
            }
        }

        #endregion

        #region Public Properties

        public int RoomId { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Asks the owner to revert the stored record for this key, then writes the standard value
        /// into the bound record through SetCurrentValue. This skips the read-only check of the
        /// ValueAsObject setter and leaves ValueAsObject unchanged.
        /// </summary>
        public override void Revert()
        {
            this.owner.Revert(this.FlagNo, this.GroupNo, this.GroupElementNo, this.FieldNo);
            this.SetCurrentValue(this.StdValueAsObject);
        }

        #endregion
    }
}
