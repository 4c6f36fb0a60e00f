/*
 * Contract for loading native space containers from instance external id strings.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Loading.Modelled;

namespace Integration.Components
{
	public interface IModelledSpacesLoader <TNativeObject>
		where TNativeObject : IModelledSpaceContainer
	{
		/// <summary>
		/// Each tuple pairs an id string with a Maybe of its native space container.
		/// </summary>
		IEnumerable<Tuple<string, Maybe<TNativeObject>>> LoadByInstExtIds(IEnumerable<string> instances);
	}
}
