/*
 * Binds the project and project-images interfaces to the current ProjectBase, and the legacy
 * dialog interface to LegacyDialog.
 */
using Frontend.Infrastructure;
using Frontend.WPF.Utils;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Torvoza.Galtenix.Classes;
using Domain;
using Domain.Services;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Desktop.Common;
using Torvoza.Galtenix.SYVARO;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Configuration
{
    public class Midafen2CsLibraryNinjectModule : NinjectModule
    {
        public override void Load()
        {
            // Each singleton binding caches the project it first resolves, so the current project
            // must be set before either interface is first requested, and later changes to
            // CurrentInstance are not seen.
            Bind<Domain.IProject>().ToMethod(GetProjectBase).InSingletonScope();
            Bind<IProjectImages>().ToMethod(GetProjectBase).InSingletonScope();

            Bind<ILegacyDialog>().To<LegacyDialog>();
        }

        private static ProjectBase GetProjectBase(IContext context)
        {
            var project = ProjectBase.CurrentInstance;
            // Throwing instead of returning null keeps a missing project from being injected.
            if (project == null)
            {
                throw new System.InvalidOperationException("No current project set");
            }

            return project;
        }
    }
}
