/*
 * Lets callers who only have a runtime `Type` reach the generic `Get` method of
 * `IDbItemBuilderFactory`, by closing its cached open method over that type with reflection.
 */
using System;
using System.Reflection;
using Infrastructure.Extensions;

namespace Infrastructure.ORM
{
	public static class DbItemBuilderFactoryExtensions
	{
		private static readonly MethodInfo ItemBuilderFactoryGetMethod = typeof(IDbItemBuilderFactory).GetMethod(nameof(IDbItemBuilderFactory.Get));

		public static DbItemBuilder Get(this IDbItemBuilderFactory factory, Type forType)
		{
			forType.ThrowIfNull(nameof(forType));
			// `Get` takes no arguments, so it is invoked with null and its result is cast to the
			// non-generic `DbItemBuilder`.
			return (DbItemBuilder)ItemBuilderFactoryGetMethod.MakeGenericMethod(forType).Invoke(factory, null);
		}
	}
}
