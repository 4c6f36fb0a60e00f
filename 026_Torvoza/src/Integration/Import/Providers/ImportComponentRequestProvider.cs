/*
 * Builds the composite import command for a component, listing the ids of its modelled instances
 * and a description that names them.
 */
using System.Linq;

using Infrastructure.Integration.Commands;

using Integration.Components;
using Integration.Components.Grouping;
using Integration.Import.InitialState;

using Languages;

namespace Integration.Import.Providers
{
   public class ImportComponentRequestProvider : RequestsProvider<ComponentToImport>
   {
      protected override CommandRequestComposite CreateCompositeRequest(ComponentToImport subject)
      {
         return new ImportComponentCommand
                {
                   InstanceUniqueIds = subject.Instances.GetModelledInstances().Select(inst => inst.Id.Value).ToList(),
                   Description = string.Format(Language.GetLang("LANG_IMPORT_INSTANCES"), subject.InstanceInModelDescriptions.Select(x => $"\"{x}\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next))
                };
      }
   }
}
