/*
 * Contract for building interface or class types that carry the properties of a given type.
 */
using System;

namespace Infrastructure.Helpers
{
	public interface IProxying
	{
		Type BuildInterfaceWithPropertiesFrom(Type type);

		Type BuildClassWithPropertiesFrom(Type type);
	}

	public enum MatchBehavior
	{
		Normal,
		Implements
	}
}
