using System;
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Loading.Modelled;

namespace Integration.Components
{
	/// <summary>
	/// Reads the rooms that hold the given model instances; an instance in no room gives Nothing.
	/// </summary>
	public interface IModelledRoomsLoader <TNativeObject>
		where TNativeObject : IModelledRoomContainer
	{
		IEnumerable<Tuple<string, Maybe<TNativeObject>>> LoadByInstExtIds(IEnumerable<string> instanceIds);
	}
}
