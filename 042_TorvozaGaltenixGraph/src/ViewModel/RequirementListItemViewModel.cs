using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// Manages the display of a requirement item
	/// </summary>
	internal class RequirementListItemViewModel : ViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RequirementListItemViewModel"/> class with a room.
		/// </summary>
		/// <param name="requirement">The requirement.</param>
		/// <param name="room">The room member.</param>
		public RequirementListItemViewModel(Requirement requirement, Room room)
		{
			_requirement = requirement;
			_roomLevel = null;
			_room = room;
			// Marks whether this room is the requirement's origin; a requirement with no FromRoom
			// never counts as coming from this member.
			_isFromMember = _requirement.FromRoom != null
				&& _requirement.FromRoom.ID == _room.ID;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="RequirementListItemViewModel"/> class with
		/// a room level.
		/// </summary>
		/// <param name="requirement">The requirement.</param>
		/// <param name="roomLevel">The level of the member.</param>
		public RequirementListItemViewModel(Requirement requirement, RoomLevel roomLevel)
		{
			_requirement = requirement;
			_roomLevel = roomLevel;
			_room = null;
			// Same check as the room constructor, but made against the requirement's level.
			_isFromMember = _requirement.FromLevel != null
				&& _requirement.FromLevel.ID == _roomLevel.ID;
		}

		/// <summary>
		/// Gets the label of the member to which the requirement refers.
		/// </summary>
		/// <value>The label of the other member.</value>
		public string OtherMemberLabel
		{
			get
			{
				// Exactly one of _room and _roomLevel is set, depending on which constructor ran,
				// so a null room means a level is present.
				if( _room != null )
				{
					return _room.FullName;
				}
				return _roomLevel.Label;
			}
		}

		/// <summary>
		/// Gets the requirement of the item.
		/// </summary>
		/// <value>The requirement.</value>
		public Requirement Requirement
		{
			get { return _requirement; }
		}
		private readonly Requirement _requirement;
		private readonly RoomLevel _roomLevel;
		private readonly Room _room;
		private readonly bool _isFromMember;
	}
}
