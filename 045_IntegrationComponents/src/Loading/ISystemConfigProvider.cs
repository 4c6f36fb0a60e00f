/*
 * Maps disciplines to their extended attribute configuration, either for one discipline, for the
 * supported ones listed, or as all pairs.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Concepts;

namespace Integration.Components.Loading
{
	public interface ISystemConfigProvider
	{
		IEnumerable <Discipline> SupportedDisciplines { get; }
		IAttributeConfigurationExtended GetApplicableTo (Discipline discipline);
		IEnumerable <KeyValuePair <Discipline, IAttributeConfigurationExtended>> GetAll();
	}
}
