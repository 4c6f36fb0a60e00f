/*
 * Declares creating a System from a base Occurrence, a name and a project id.
 */
namespace Domain.Services.Systems
{
	public interface ISystemFactory
	{
		System CreateSystemWithBaseComponent(
			Occurrence baseComponent,
			string newSystemName,
			string projectId);
	}
}
