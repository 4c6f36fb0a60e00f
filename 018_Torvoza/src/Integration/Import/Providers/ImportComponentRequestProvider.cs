/*
 * Builds the composite import command for a component from the unique ids of its modelled
 * instances. Its description lists the instance descriptions in quotes, for example "Wall 1",
 * "Wall 2". An empty list formats as an empty string via DefaultIfEmpty.
 */
using System.Linq;
using Infrastructure.Integration.Commands;
using Integration.Components;
using Integration.Import.InitialState;
using Torvoza.Galtenix.Language;
using static Torvoza.Galtenix.Language.Language;

namespace Integration.Import.Providers
{
    public class ImportComponentRequestProvider : RequestsProvider<ComponentToImport>
    {
        protected override CommandRequestComposite CreateCompositeRequest(ComponentToImport subject)
        {
            return new ImportComponentCommand
            {
                InstanceUniqueIds = subject.Instances.GetModelledInstances().Select(inst => inst.Id.Value).ToList(),
                Description = string.Format(GetLang("LANG_IMPORT_INSTANCES"), subject.InstanceInModelDescriptions.Select(x => $"\"{x}\"").DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next))
            };
        }
    }
}
