/*
 * Resolves custom attribute handlers for item builders by type. It uses the injected container, or
 * `Container.BypassIoC()` when the parameterless constructor left it null.
 */
using System;
using Infrastructure;
using Infrastructure.DI;
using Infrastructure.Framework.Execution;

namespace Infrastructure.ORM
{
	public sealed class DbItemBuilderCustomAttributeHandlerFactory : IDbItemBuilderCustomAttributeHandlerFactory
	{
		private readonly IContainerGet container;

		public DbItemBuilderCustomAttributeHandlerFactory()
		{}

		public DbItemBuilderCustomAttributeHandlerFactory(IContainerGet container)
		{
			this.container = container;
		}

		public IDbItemBuilderCustomAttributeHandler<TItem> Get<TItem>(Type type)
		{
			// The result is null if no container is available or the resolved object is not a
			// handler for `TItem`.
			return (container ?? Container.BypassIoC())?.Get(type) as IDbItemBuilderCustomAttributeHandler<TItem>;
		}
	}
}
