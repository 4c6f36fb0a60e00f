/*
 * Loads MEP systems from the active Revit document and wraps each one in a
 * ModelledSystemContainer, with a key read from the configuration for its discipline.
 * GetSelectedSystems goes through GetSelected, which uses the first selected MEPSystem. When the
 * selection has none, GetRelatedToBaseEquipment yields the systems whose base equipment is a
 * selected family instance. The two remembered ids are shared across calls on one loader, so a
 * later call with an empty selection falls back to the system or equipment found last time. Pipe
 * networks are excluded on every path, and GetByUniqueIds resolves ids directly without touching
 * the selection.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Infrastructure.Framework.Concepts;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using System.Collections.Generic;
using System.Linq;

namespace Galtenix.Components
{
    public class ModelledSystemLoader : IModelledSystemsLoader<ModelledSystemContainer>
    {
        readonly UIDocument activeDocument;
        readonly ISystemConfigProvider configProvider;
        /// <summary>
        /// Last system returned by GetSelected and last equipment that yielded a system; they start
        /// invalid and change only when something is found.
        /// </summary>
        ElementId currentSystemId = ElementId.InvalidElementId;
        ElementId currentBaseEquipmentId = ElementId.InvalidElementId;

        public ModelledSystemLoader(UIDocument activeDocument, ISystemConfigProvider configProvider)
        {
            this.activeDocument = activeDocument;
            this.configProvider = configProvider;
        }

        public IEnumerable<ModelledSystemContainer> GetSelectedSystems()
        {
            var systems = GetSelected();
            return systems.Select(system => WrappedInContainer(system));
        }

        public IEnumerable<ModelledSystemContainer> GetByUniqueIds(IEnumerable<ModelledSystemExtId> systemIds)
        {
            // Ids that do not resolve to an MEPSystem, and pipe networks, are skipped silently, so
            // the output can be shorter than the input; the input order is kept.
            var systems =
                from id in systemIds
                select activeDocument.Document.GetElement(id.As<string>()) as MEPSystem into x
                where x != null
                      && MEPDisciplines.GetSystemType(x) != Discipline.PipeNetwork
                select new RevitSystem(x);
            return systems.Select(system => WrappedInContainer(system));
        }

        ModelledSystemContainer WrappedInContainer(RevitSystem system)
        {
            return system == null ? null : new ModelledSystemContainer
            {
                Native = system,
                ExtID = system.UniqueId,
                Key = GetKeyValue(system),
                Discipline = system.Discipline,
                Description = system.Label
            };
        }

        IEnumerable<RevitSystem> GetSelected()
        {
            var ids = activeDocument.Selection.GetElementIds();
            var filter = new ElementClassFilter(typeof(MEPSystem));
            var systemIds = ids.Where(id => filter.PassesFilter(activeDocument.Document, id)).ToList();
            // Only the first selected system is used; with no system selected, the remembered
            // currentSystemId is looked up instead.
            var system = activeDocument.Document.GetElement(systemIds.FirstOrDefault() ?? currentSystemId) as MEPSystem;

            if (system != null && MEPDisciplines.GetSystemType(system) != Discipline.PipeNetwork)
            {
                currentSystemId = system.Id;
                return Enumerable.Repeat(new RevitSystem(system), 1);
            }
            return GetRelatedToBaseEquipment();
        }

        IEnumerable<RevitSystem> GetRelatedToBaseEquipment()
        {
            var ids = activeDocument.Selection.GetElementIds();
            var filter = new ElementClassFilter(typeof(FamilyInstance));
            var systemIds = ids.Where(id => filter.PassesFilter(activeDocument.Document, id)).ToList();
            // When no family instance is selected, the remembered base equipment id is used, so
            // the previous equipment's systems are returned again.
            var elements = systemIds.DefaultIfEmpty(currentBaseEquipmentId).Select(id => activeDocument.Document.GetElement(id));
            var instances = elements.OfType<FamilyInstance>().ToList();
            foreach (var hostInstance in instances)
            {
                var connectors = hostInstance.Connectors().ToList();
                foreach (var connector in connectors)
                {
                    // AllRefs gives the connectors joined to this one; a reference whose owner is
                    // an MEPSystem leads to a system attached to the instance.
                    foreach (Connector connectorReference in connector.AllRefs)
                    {
                        var system = connectorReference.Owner as MEPSystem;
                        // A system counts only if it is non-empty, is not a pipe network and has
                        // this exact instance as its base equipment, with ids compared by integer
                        // value.
                        if (system != null && MEPDisciplines.GetSystemType(system) != Discipline.PipeNetwork && !system.IsEmpty &&
                            system.BaseEquipment != null &&
                            system.BaseEquipment.Id.IntegerValue == hostInstance.Id.IntegerValue)
                        {
                            // Because this is an iterator, the remembered equipment id changes
                            // only as the caller enumerates the results; a result that is never
                            // enumerated leaves it unchanged.
                            currentBaseEquipmentId = hostInstance.Id;
                            yield return new RevitSystem(system);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns ModelledSystemKey.Empty for a discipline the provider does not list (such as a
        /// pipe network) or when either key definition is unset; otherwise the value read through
        /// the external definition, tagged with the discipline.
        /// </summary>
        ModelledSystemKey GetKeyValue(RevitSystem system)
        {
            if (!configProvider.SupportedDisciplines.Contains(system.Discipline))
            {
                return ModelledSystemKey.Empty;
            }
            var config = configProvider.GetApplicableTo(system.Discipline);
            if (config.KeyAttributeDefinition == null || config.ExternalAttributeKeyDefinition == null)
            {
                return ModelledSystemKey.Empty;
            }
            var definition = config.ExternalAttributeKeyDefinition;
            var value = system.GetElementValue(definition).Value;
            return new ModelledSystemKey(value, system.Discipline);
        }
    }
}
