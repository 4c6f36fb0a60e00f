/*
 * Resolves both the user and the permission interfaces to the current project's CurrentUser, read
 * at each request.
 */
using Ninject;
using Ninject.Modules;
using Torvoza.Galtenix.Classes;
using Domain;
using IUser = Domain.IUser;

namespace Torvoza.Galtenix.Configuration
{
	public class SecurityModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IUser>().ToMethod<User>(c => ProjectBase.CurrentInstance.CurrentUser);
			Bind<IUserPermission>().ToMethod<User>(c => ProjectBase.CurrentInstance.CurrentUser);
		}
	}
}
