using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    /// <summary>
    /// A existing equipment on a room.
    /// </summary>
    public class ExistingEquipment : DbParametricItem, IPermissionCheck
    {
        /// <summary>
        /// The unique id.
        /// </summary>
        public int Id
        {
            // Filled from the serial id column, so it is zero until the row has been saved and the
            // database assigns a value.
            get;
            set;
        }

        /// <summary>
        /// The id of the new equipment quantity.
        /// </summary>
        public int QuantityId
        {
            get;
            set;
        }

        /// <summary>
        /// The project id.
        /// </summary>
        public string ProjectId
        {
            // Held as a string here, while the room and article are held as objects.
            get;
            set;
        }


        /// <summary>
        /// The created date.
        /// </summary>
        public DateTime Created
        {
            // Set by the database and read back after insert, because the mapper marks this column
            // read-only and returning; values assigned in code are not written.
            get;
            set;
        }

        /// <summary>
        /// The person who created the equipment.
        /// </summary>
        public GaltenixUser CreatedBy
        {
            // Read-only in the mapper, so it is loaded but never written from this object.
            get;
            set;
        }

        /// <summary>
        /// The status.
        /// </summary>
        public ExistingEquipmentStatus Status
        {
            // Mapped with always-bind, so it is loaded even where other related items are not.
            get;
            set;
        }

        /// <summary>
        /// The article name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The code.
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// The device model.
        /// </summary>
        public string Model
        {
            get;
            set;
        }

        /// <summary>
        /// The regstration number.
        /// </summary>
        public string RegistrationNumber
        {
            get;
            set;
        }

        /// <summary>
        /// The comment.
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// The current room name.
        /// </summary>
        public string CurrentRoom
        {
            get;
            set;
        }

        /// <summary>
        /// The current building name.
        /// </summary>
        public string CurrentBuilding
        {
            get;
            set;
        }

        /// <summary>
        /// The current department level 1 name.
        /// </summary>
        public string CurrentRoomLevel1
        {
            // These location fields are plain text names that record where the item stands now;
            // they are separate from the Room link below.
            get;
            set;
        }

        /// <summary>
        /// The current section level 2 name.
        /// </summary>
        public string CurrentRoomLevel2
        {
            get;
            set;
        }

        /// <summary>
        /// The supplier.
        /// </summary>
        public string Supplier
        {
            get;
            set;
        }

        /// <summary>
        /// The manufacture.
        /// </summary>
        public string Manufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// The barcode.
        /// </summary>
        public decimal Barcode
        {
            // Stored as a decimal, so leading zeros of a printed barcode are not kept.
            get;
            set;
        }

        /// <summary>
        /// The price.
        /// </summary>
        public decimal Price
        {
            get;
            set;
        }

        /// <summary>
        /// The transfer cost.
        /// </summary>
        public decimal TransferCost
        {
            get;
            set;
        }

        /// <summary>
        /// The upgrade cost.
        /// </summary>
        public decimal UpgradeCost
        {
            get;
            set;
        }

        /// <summary>
        /// The value.
        /// </summary>
        public decimal Value
        {
            get;
            set;
        }

        /// <summary>
        /// The purchase date.
        /// </summary>
        public DateTime? PurchaseDate
        {
            // Null when no purchase date is known; the mapper stores only the date part.
            get;
            set;
        }

        /// <summary>
        /// The spec status.
        /// </summary>
        public string DifferentSpecificationStatus
        {
            get;
            set;
        }

        /// <summary>
        /// The new <see cref="Article"/>.
        /// </summary>
        public Article Article
        {
            get;
            set;
        }

        /// <summary>
        /// The new <see cref="Room"/>.
        /// </summary>
        public Room Room
        {
            // This is the room the item is assigned to, as opposed to the text names of its
            // current place above.
            get;
            set;
        }

        /// <summary>
        /// Returns true iif the element is read only and cannot be modified due to permissions.
        /// </summary>
        /// <param name="permission">The user's permission.</param>
        /// <returns>True iif the element is readonly.</returns>
        public bool IsReadOnly(IUserPermission permission)
        {
            // Read-only status depends only on the user's default equipment rights, not on this
            // item's project, room or status. A null permission throws.
            return permission.DefaultEquipmentRights.HasWritePermission() == false;
        }
    }
}
