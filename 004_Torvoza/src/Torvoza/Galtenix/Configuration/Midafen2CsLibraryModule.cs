/*
 * Exposes the project to consumers in two ways, and the two differ in when they read
 * ProjectBase.CurrentInstance.
 */
using Ninject;
using Ninject.Modules;
using Domain;
using Desktop.Common.Property.Model;
using Torvoza.Galtenix.Classes;
using System;
using IProject = Domain.IProject;

namespace Torvoza.Galtenix.Configuration
{
	public class Midafen2CsLibraryModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IDynElementGroupBuilder>().To(typeof(ElementGroupBuilder));
			// Singleton scope keeps the first project resolved for the life of the kernel, even if
			// CurrentInstance changes later.
			Bind<IProject>().ToMethod(GetProjectBase).InSingletonScope();
			Bind<Func<IProject>>().ToMethod(GetProjectBaseFunc).InSingletonScope();
		}
    
		/// <summary>
		/// The delegate is a singleton, but it reads CurrentInstance again on each call, so callers
		/// always get the current project.
		/// </summary>
		static Func<IProject> GetProjectBaseFunc(Ninject.Activation.IContext context)
		{
			return () => ProjectBase.CurrentInstance;
		}

		private static ProjectBase GetProjectBase(Ninject.Activation.IContext context)
		{
			return ProjectBase.CurrentInstance;
		}
    
	}
}
