using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Import
{
    /// <summary>
    /// Represents an instance as given in a 3rd party model.
    /// </summary>
    public interface IAmModelledInstance
	{
		/// <summary>
        /// Unique string identifier of this instance in a 3rd party model.
		/// </summary>
		ModelledInstanceId Id { get; }

		/// <summary>
		/// Textual description or anything else you might want to use 
		/// to identify this instance while talking to a user.
		/// 
		/// It has no actual meaning in the integration scenario –
        /// this is purely for human consumption.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Describes in which room this instance resides.
		/// </summary>
		Either<IAmModelledRoomMaybeLinked, NotInModelledRoom> InRoom { get; }

		/// <summary>
        /// Describes in which space this instance resides.
		/// </summary>
		Either<IAmModelledSpaceMaybeLinked, NotInModelledSpace> InSpace { get; }
	}

	/// <summary>
	/// A room as given in a 3rd party model.
	/// </summary>
	public interface IAmModelledRoom
	{
		/// <summary>
        /// Unique string identifier of the room in a 3rd party model.
		/// </summary>
		ModelledRoomId Id { get; }

		/// <summary>
		/// Textual description or anything else you might want to use 
		/// to identify this room while talking to a user.
		/// 
		/// It has no actual meaning in the integration scenario –
        /// this is purely for human consumption.
		/// </summary>
		string Description { get; }
	}

	/// <summary>
	/// A modelled room that may have a linked counterpart in the planned model.
	/// </summary>
	public interface IAmModelledRoomMaybeLinked : IAmModelledRoom
	{
        /// <summary>
        /// Points to a corresponding room in a galtenix model.
        /// </summary>
        Either<IAmPlannedRoom, RoomNotLinked> LinkedPlannedRoom { get; }
	}

	/// <summary>
	/// A space as given in a 3rd party model.
	/// </summary>
	public interface IAmModelledSpace
	{
		ModelledSpaceId Id { get; }
		string Description { get; }
	}

    /// <summary>
    /// A space links to a planned room; no separate planned space type exists.
    /// </summary>
    public interface IAmModelledSpaceMaybeLinked : IAmModelledSpace
    {
        Either<IAmPlannedRoom, SpaceNotLinked> LinkedPlannedRoom { get; }
    }
}
