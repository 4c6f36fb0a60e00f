using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Components.SystemGraph;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Import MEP systems and their components: the system graph that ModelledScopeLoader walks,
    // over a piping system held by the Revit stand-in: pump (base equipment) - pipe - terminal.
    public class SystemGraphTests
    {
        private static Connector Connector(Element owner, MEPSystem system, ConnectorManager manager)
        {
            var c = new Connector { Owner = owner, MEPSystem = system };
            manager.Connectors.Insert(c);
            return c;
        }

        private static FamilyInstance Instance(Document doc, FamilySymbol type = null)
        {
            return new FamilyInstance(doc, type) { MEPModel = new MEPModel { ConnectorManager = new ConnectorManager() } };
        }

        [Fact]
        public void Walks_the_network_from_the_base_equipment_and_sorts_terminals_equipment_then_pipes()
        {
            var doc = new Document(null, "model");
            var system = new PipingSystem(doc);
            var pump = Instance(doc);
            var pipe = new MEPCurve(doc);
            var terminal = Instance(doc);
            var other = Instance(doc);
            system.BaseEquipment = pump;
            system.Elements.Insert(terminal);
            Connector(pump, system, pump.MEPModel.ConnectorManager).ConnectTo(Connector(pipe, system, pipe.ConnectorManager));
            Connector(pipe, system, pipe.ConnectorManager).ConnectTo(Connector(terminal, system, terminal.MEPModel.ConnectorManager));
            // a connection of the terminal that belongs to another system is not followed
            Connector(terminal, new PipingSystem(doc), terminal.MEPModel.ConnectorManager).ConnectTo(Connector(other, null, other.MEPModel.ConnectorManager));

            var graph = SystemGraph.Create(system, doc);
            graph.Inspect(new TraverseSystemSetting());

            Assert.Equal(new[] { terminal.Id, pump.Id, pipe.Id }, graph.GetComponentsSorted().Select(e => e.Id).ToArray());
            Assert.False(graph.ContainsElement(other.Id));
        }

        // The import's view of a system (RevitSystem.GetInstances): the components placed from family types,
        // type by type in the walk's order; a pipe (no family type) is no component.
        [Fact]
        public void A_systems_components_are_its_family_instances_grouped_by_type()
        {
            var doc = new Document(null, "model");
            var system = new PipingSystem(doc);
            var pumpType = new FamilySymbol(doc, new Family(doc));
            var terminalType = new FamilySymbol(doc, new Family(doc));
            var pump = Instance(doc, pumpType);
            var pipe = new MEPCurve(doc);
            var first = Instance(doc, terminalType);
            var second = Instance(doc, terminalType);
            system.BaseEquipment = pump;
            system.Elements.Insert(first);
            system.Elements.Insert(second);
            Connector(pump, system, pump.MEPModel.ConnectorManager).ConnectTo(Connector(pipe, system, pipe.ConnectorManager));
            Connector(pipe, system, pipe.ConnectorManager).ConnectTo(Connector(first, system, first.MEPModel.ConnectorManager));
            Connector(pipe, system, pipe.ConnectorManager).ConnectTo(Connector(second, system, second.MEPModel.ConnectorManager));

            var components = new RevitSystem(system).GetInstances().Cast<RevitInstance>().Select(i => i.RevitElement.Id).ToArray();

            Assert.Equal(new[] { first.Id, second.Id, pump.Id }, components);
        }

        // A piping system selected for the import is described by its category and name; it has no
        // duct system type.
        [Fact]
        public void A_selected_piping_system_is_described_by_its_category_and_name()
        {
            var doc = new Document(null, "model");
            var system = new PipingSystem(doc) { Name = "Domestic Cold Water 1" };

            var inModel = new AddIns.Revit.Import.Instances.ContextSystem.SystemInModel(system);

            Assert.Equal(system.Category.Name + " (): Domestic Cold Water 1", inModel.Description);
        }
    }
}
