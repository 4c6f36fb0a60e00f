/*
 * Holds one node of a project's room level tree, with its parent link, depth figures, color,
 * designed gross area, gross/net factor and rooms. Write access to a level, and to its image,
 * depends only on the user's room rights.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
	public class RoomLevel : DbParametricItem, IPermissionCheck, ISupportImage, ISupportFile<RoomLevelFile>, ISupportFile
	{
		public int Id { get; set; }

		public string ProjectId { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }

		public string FullNumber { get; set; }

		public int? ParentId { get; set; }

		/// <summary>
		/// With FullNumber "1.2" and Name "Lab" this gives "1.2 - Lab"; a null or empty FullNumber
		/// gives just the Name.
		/// </summary>
		public string NameAndNumber => string.IsNullOrEmpty( FullNumber ) ? Name : FullNumber + " - " + Name;

        public int Depth { get; set; }

        public int MaxDescendantDepth { get; set; }

		public string Color { get; set; }

		public decimal DesignedGrossArea { get; set; }

		public RoomLevel Parent { get; set; }

		public IList<Room> Rooms { get; set; }

        public decimal GrossNetFactor { get; set; }

        public decimal GrossNetFactorAsPercent { get; set; }

        /// <summary>
        /// The level's own data plays no part: any user without write permission on rooms sees
        /// every level as read-only.
        /// </summary>
        public bool IsReadOnly( IUserPermission userPermission )
        {
            return !userPermission.RoomRights.HasWritePermission();
        }

        /// <summary>
        /// Image changes follow the same room-rights check as IsReadOnly, inverted.
        /// </summary>
        public bool CanManipulateImage( IUserPermission userPermission )
        {
            return !IsReadOnly( userPermission );
        }
    }
}
