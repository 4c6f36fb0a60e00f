/*
 * Shape of a loaded modelled system: external id, key, discipline and description.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledSystemContainer
	{
		ModelledSystemExtId ExtID { get; }
		ModelledSystemKey Key { get; }
		Discipline Discipline { get; }
		string Description { get; }
	}
}
