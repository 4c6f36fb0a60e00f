using Infrastructure.Syntax;
using Domain;

namespace Integration.Import
{
/// <summary>
/// Planned model and galtenix itself supports managing concept of mechanical/electrical "systems".
/// For example, when planning number of systems in a particular room
/// to represent several child rooms of inner spaces and needed installations.
/// 
/// In this use case whole rooms are linked, not individual instances.
/// 
/// During incremental import process some of those systems co-exist with
/// identical systems that are modelled in, for example, Revit, for the same room.
/// 
/// Thus the need for the need of a service that matches those model-based systems 
/// and correponding systems in Galtenix.
/// 
/// Service assumes that such knowledge/association already exists in the model
/// and can be queried already (e.g. shared parameters are already set).
/// 
/// It's up to client to establish such relation in the first place.
/// 
/// </summary>
	public interface ISystemService
	{
/// <summary>
/// Creates and stores in database an empty system.
/// Used to create whatever system client-systems need.
/// </summary>
		Domain.System CreateNewEmpty();

		/// <summary>
		/// Makes the occurrence the system component of the given system.
		/// </summary>
		void SetSystemComponentToSystem(int occurrenceId, int systemId);
		/// <summary>
		/// Adds the occurrence to the given system as a member.
		/// </summary>
		void SetComponentAsMemberInSystem(int occurrenceId, int systemId);

		/// <summary>
		/// The Result holds the updated system, or the failure.
		/// </summary>
		Result<Domain.System> SetClassification(int systemId, ClassificationEntry classification);
	}
}
