/*
 * Registers Ninject bindings for the systems import. These cover the planned occurrences loader
 * under three service types, the linked systems provider, the one-way instance links provider,
 * matched instance loading, and the scope providers for systems and items. Every binding is scoped
 * to Scenarios.SelectionChangeScope, so the kernel reuses one instance per binding while that
 * scope object stays the same. The three loader bindings all go through
 * GetPlannedOccurrenceLoader, which also keeps a static loader that survives across scopes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Integration.Components;
using Integration.Components.Loading;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Components.Updating;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Components;
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Syntax;
using Ninject.Parameters;

namespace AddIns.Revit.Import.Instances
{
    /// <summary>
    /// Specifies the bindings which are relevant for importer AddIn.
    /// </summary>
    public class ImportSystemsBindingModule : NinjectModule
    {
        /// <summary>
        /// The scope object is read at each activation, so cached instances are tied to whichever
        /// SelectionChangeScope object is current at that moment.
        /// </summary>
        private static readonly Func<IContext, object> SelectionScope = 
            x => Torvoza.Galtenix.Revit.Scenarios.SelectionChangeScope;

        public override void Load()
        {
            Bind<PlannedOccurrencesLoader>()
                .ToMethod(GetPlannedOccurrenceLoader)
                .InScope(SelectionScope);
            // Rebind drops bindings registered earlier for this interface, letting this module
            // override them.
            Rebind(typeof(IPlannedOccurrencesLoader<>))
                .ToMethod(GetPlannedOccurrenceLoader)
                .InScope(SelectionScope);
            Bind<ICanLoadOccurrencesByFilter>()
                .ToMethod(GetPlannedOccurrenceLoader)
                .InScope(SelectionScope);

            Rebind<ContextSystem.ILinkedSystemsProvider>()
                .To(typeof(ContextSystem.LinkedSystemsProvider))
                .InScope(SelectionScope);

            Bind<InstanceLinksProviderOneWayFromModel>().ToSelf()
                .InScope(SelectionScope);
            Rebind<ILoadAndMatchInstancesWithRelatedItems>()
                .To(typeof(MatchedInstancesLoader))
                .InScope(SelectionScope);

            Bind<ContextSystem.InstancesAndOccurrencesScopeInSystemProvider>()
                .ToSelf().InScope(SelectionScope);
            Bind<ContextItem.InstancesAndOccurrencesScopeInItemProvider>()
                .ToSelf().InScope(SelectionScope);

        }

        /// <summary>
        /// Static fields, shared by every kernel and resolution and not released when a selection
        /// scope ends.
        /// </summary>
        private static PlannedOccurrencesLoader occurrenceLoader;

        /// <summary>
        /// Project the cached loader was built for, compared with Equals against
        /// ProjectBase.CurrentInstance.
        /// </summary>
        private static object occurrenceLoaderProject;

        /// <summary>
        /// A request carrying "additionalOccurrenceAttributes" always builds a new loader and
        /// replaces the static one; other requests reuse the static loader, creating it only when
        /// none exists yet or the current project has changed.
        /// </summary>
        private static PlannedOccurrencesLoader GetPlannedOccurrenceLoader(IContext context)
        {
            var project = ProjectBase.CurrentInstance;
            // The parameter is matched by name only.
            var additionalAttributesParameter = context.Parameters.FirstOrDefault(p => p.Name == "additionalOccurrenceAttributes");
            if (additionalAttributesParameter != null)
            {
                // The request's parameters are forwarded when resolving the name filter, so the
                // filter receives the same arguments as this loader.
                var _occurrenceLoader = new PlannedOccurrencesLoader(
                SystemComponentsScenario.OccurrenceConfig,
                context.Kernel.Get<ICanCreateModelNameFilter>(context.Parameters.ToArray()),
                new SqlExecuter(),
                project)
                {
                    // The parameter value must be an IEnumerable<AttributeDefinition>, otherwise
                    // this cast throws.
                    AdditionalAttributes = (IEnumerable<AttributeDefinition>)
                        additionalAttributesParameter.GetValue(context, context.Request.Target)
                };
                // Because the new loader becomes the static one, later requests without the
                // parameter reuse this loader and its additional attributes until the project
                // changes.
                occurrenceLoader = _occurrenceLoader;
                occurrenceLoaderProject = project;
                return _occurrenceLoader;
            }
            else
            {
                // The cached loader is rebuilt when ProjectBase.CurrentInstance differs from the
                // project it was created for.
                if (occurrenceLoader == null || !Equals(occurrenceLoaderProject, project))
                {
                    occurrenceLoaderProject = project;
                    occurrenceLoader = new PlannedOccurrencesLoader(
                        SystemComponentsScenario.OccurrenceConfig,
                        context.Kernel.Get<ICanCreateModelNameFilter>(context.Parameters.ToArray()),
                        new SqlExecuter(),
                        project);
                }

                // While the project stays the same, this same loader object is returned across
                // selection scopes.
                return occurrenceLoader;
            }
        }
    }
}
