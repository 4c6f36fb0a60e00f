/*
 * Creates missing Revit shared parameters for imported instances, in one of two ways.
 * CreateSharedParametersFor turns the modelled ids of linked occurrences into Revit elements
 * through the injected instance manager. It then passes all of those elements to the parameter
 * creator, with a wrapper that just invokes each action it is given.
 * CreateSharedParametersIfNecessary takes the first editable instance and asks the attribute
 * configuration to create instance parameters for that instance's category. It does this at most
 * once per category for the lifetime of this service object. InjectDependencies must run before
 * CreateSharedParametersFor, because both fields are null until it does.
 */
using Autodesk.Revit.DB;

using Integration.Components;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Import;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.RevitServices;

using System.Collections.Generic;
using System.Linq;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class CreateSharedParametersService : ICreateSharedParametersService
    {
        IInstancesManager<IRevitInstance> instanceManager;
        ICanCreateMissingSharedParameters createInstanceParametersService;

        public void InjectDependencies(
            IInstancesManager<IRevitInstance> instanceManager,
            ICanCreateMissingSharedParameters createInstanceParametersService)
        {
            this.instanceManager = instanceManager;
            this.createInstanceParametersService = createInstanceParametersService;
        }

        public void CreateSharedParametersFor(List<LinkedInstanceOccurrence> linkedInstances)
        {
            var instances = linkedInstances.GetModelledInstances();
            var instanceIds = instances.Select(x => x.Id);

            // Empty ids are skipped. Every other id must resolve to a RevitInstance: a different
            // type makes the cast throw, and a null lookup makes the RevitElement access throw.
            var allInstances = instanceIds.Where(id => !id.IsEmpty())
                                          .Select(id => ((RevitInstance)instanceManager.GetById(id)).RevitElement)
                                          .ToList();
          
            //This will create missing shared paramters
            createInstanceParametersService.CreateParameters(allInstances, action => action());
        }

        /// <summary>
        /// Only the first editable instance is used, and its category stands for the whole batch.
        /// If no instance is editable, nothing is created. An editable instance that is not a
        /// RevitInstance makes the cast throw.
        /// </summary>
        public void CreateSharedParametersIfNecessary(IEnumerable<IRevitInstance> revitInstances, IAttributeConfiguration configuration)
        {
            var firstEditableNativeElement = revitInstances.Where(x => x.IsEditable)
                                                           .Cast<RevitInstance>()
                                                           .Select(x => x.RevitElement)
                                                           .FirstOrDefault();

            if (firstEditableNativeElement != null)
                EnsureSharedParametersAreCreated(firstEditableNativeElement, configuration);
        }

        /// <summary>
        /// Categories this object has already handled. The list is never cleared, so a later call
        /// for the same category returns early, even with a different configuration or document.
        /// </summary>
        readonly List<Category> categoryTypeParametersCreated = new List<Category>();

        private void EnsureSharedParametersAreCreated(Element element, IAttributeConfiguration configuration)
        {
            var category = element.Category;
            if (categoryTypeParametersCreated.Contains(category))
                return;

            configuration.CreateInstanceSharedParameters(category, element.Document);
            // The category is recorded only after creation returns, so if creation throws, the
            // next call tries that category again.
            categoryTypeParametersCreated.Add(category);
        }
    }
}
