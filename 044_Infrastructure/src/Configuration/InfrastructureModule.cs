/*
 * Ninject module that binds IUnitTypeManager to UnitTypeManager in Ninject's default transient
 * scope.
 */
using Infrastructure.Helpers;
using Infrastructure.Units;
using Ninject.Modules;

namespace Infrastructure.Configuration
{
	public class InfrastructureModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IUnitTypeManager>().To<UnitTypeManager>();
		}
	}
}
