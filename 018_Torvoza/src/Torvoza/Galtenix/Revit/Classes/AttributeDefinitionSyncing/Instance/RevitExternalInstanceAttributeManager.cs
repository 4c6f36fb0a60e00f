/*
 * Assembles the complete set of attribute definitions offered for Revit element instances, and
 * builds it fresh on each call to GetAllExternalAttributeDefinitions. A fixed list of built-in and
 * named parameters comes first. The instance parameter definitions that the configured categories
 * have in the current document follow it. Article and room definitions are then fetched from their
 * own managers, which are built from the same command data, and added through wrapper types that
 * link an instance to its type, its room, its host or the host's type. The snapshot of instance
 * definitions is taken before any wrapper is added, so the host wrappers cover only plain instance
 * attributes.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Infrastructure.Units;

using Integration.Concepts;

using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    /// <summary>
    /// Attribute manager for element instances. It caches no results, so every listing rebuilds the
    /// definitions from the document and the current Categories list.
    /// </summary>
    public class RevitExternalInstanceAttributeManager : IRevitExternalInstanceAttributeManager
    {
        /// <summary>
        /// Command data used by this manager. Its Document is read for parameter definitions, and
        /// it is handed unchanged to the article and room managers created during each listing.
        /// </summary>
        private readonly IRevitCommandData data;

        /// <summary>
        /// Uses the article manager's default categories for this command data, so by default
        /// instance parameters are read from the same categories the article side uses.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data)
            : this(data, RevitExternalArticleAttributeManager.GetDefaultCategories(data))
        {
        }

        /// <summary>
        /// Stores the given list reference as it is, so changes made to that list elsewhere also
        /// change which instance parameters are found.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            this.Categories = categories;
        }

        /// <summary>
        /// Always true: this manager reports that attributes can be created for instances.
        /// </summary>
        public bool SupportsAttributeCreation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read each time GetDefinitions runs, so replacing or editing it after construction
        /// changes the category-based definitions returned by the next listing.
        /// </summary>
        public IList<Category> Categories { get; set; }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Hard-coded definitions come first. They are four entries of their own types, plus
            // parameters given either by a built-in parameter id or by a parameter name, each
            // placed in a parameter group and given a boolean flag that is passed through
            // unchanged.
            var res = new List<IExternalAttributeDefinition>
                      {
                          new ElementNameAttributeDefinition(),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1002051), (BuiltInParameterGroup)(-5000100), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1002052), (BuiltInParameterGroup)(-5000100), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1002050), (BuiltInParameterGroup)(-5000100), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140362), (BuiltInParameterGroup)(-5000100), true),
                          new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, (BuiltInParameterGroup)(-5000100), false),
                          new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, (BuiltInParameterGroup)(-5000100), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1013201), (BuiltInParameterGroup)(-5000100), true),
                          new ElementGlobalIdAttribute(),
                          new ElementIfcGuidAttribute(),
                          new ModelNameAttribute(),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1004005), (BuiltInParameterGroup)(-5000101), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012805), (BuiltInParameterGroup)(-5000101), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012806), (BuiltInParameterGroup)(-5000101), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001301), (BuiltInParameterGroup)(-5000101), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001300), (BuiltInParameterGroup)(-5000101), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001304), (BuiltInParameterGroup)(-5000101), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001305), (BuiltInParameterGroup)(-5000101), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001362), (BuiltInParameterGroup)(-5000101), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001210), (BuiltInParameterGroup)(-5000105), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001208), (BuiltInParameterGroup)(-5000105), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001209), (BuiltInParameterGroup)(-5000103), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012100), (BuiltInParameterGroup)(-5000114), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012101), (BuiltInParameterGroup)(-5000114), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001007), (BuiltInParameterGroup)(-5000119), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001107), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001108), (BuiltInParameterGroup)(-5000119), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012829), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001118), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001103), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001122), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001596), (BuiltInParameterGroup)(-5000112), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001119), (BuiltInParameterGroup)(-5000112), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1012828), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001117), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001109), (BuiltInParameterGroup)(-5000119), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001105), (BuiltInParameterGroup)(-5000119), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001713), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001352), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1001361), (BuiltInParameterGroup)(-5000119), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140078), (BuiltInParameterGroup)(-5000173), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140083), (BuiltInParameterGroup)(-5000173), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140169), (BuiltInParameterGroup)(-5000173), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140081), (BuiltInParameterGroup)(-5000173), false),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140109), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140108), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140104), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140102), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140097), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140037), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Cooling Connected Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Lighting Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Other Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140166), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Cooling Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Lighting Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("HVAC Connected Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Other Demand Factor", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Cooling Demand Factor", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140153), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Receptacles Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Lighting Connected Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140088), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Water Heater Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("HVAC Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Cooling Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Receptacles Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Receptacles Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Other Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140053), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140068), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Other Connected Current", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("HVAC Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140055), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Water Heater Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Receptacles Demand Factor", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Other Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Cooling Estimated Demand", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140151), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140069), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140164), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition("Water Heater Connected", (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140152), (BuiltInParameterGroup)(-5000125), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1013405), (BuiltInParameterGroup)(-5000127), true),
                          new RevitExternalAttributeDefinition("Total Pressure", (BuiltInParameterGroup)(-5000127), true),
                          new RevitExternalAttributeDefinition("Static Pressure Loss", (BuiltInParameterGroup)(-5000127), true),
                          new RevitExternalAttributeDefinition("Air Flow", (BuiltInParameterGroup)(-5000127), true),
                          new RevitExternalAttributeDefinition("Drain Flow", (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition("External Static Pressure", (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition("Hot Water Flow", (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition("Water Flow", (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition("Water Pressure Drop", (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1150468), (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140325), (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140324), (BuiltInParameterGroup)(-5000113), true),
                          new RevitExternalAttributeDefinition((BuiltInParameter)(-1140333), (BuiltInParameterGroup)(-5000113), true)
                      };

            // Instance parameter definitions found for Categories in the active document are
            // wrapped one by one and appended after the fixed entries. Nothing here compares them
            // with the fixed entries, so a parameter present in both places appears twice.
            IEnumerable<Definition> definitions = this.GetDefinitions();
            foreach (Definition definition in definitions)
            {
                var wrapper = new RevitExternalAttributeDefinition(definition);
                res.Add(wrapper);
            }

            // ToList copies res at this point, so instanceAttributes holds exactly the fixed and
            // category-based entries. The wrappers added below go into res but not into this copy,
            // which keeps the host wrappers from wrapping other wrappers.
            List<IExternalAttributeDefinition> instanceAttributes = res.ToList();

            // A new article manager is built from the same command data on each call. Its list is
            // materialised once and reused for both the instance-to-type wrappers and the
            // host-type wrappers, so both groups have the same length and order.
            var articleManager = new RevitExternalArticleAttributeManager(this.data);
            List<IExternalAttributeDefinition> articleAttributes = articleManager.GetAllExternalAttributeDefinitions().ToList();

            // Add article attributes pointing to instances.
            articleAttributes.ForEach(a => res.Add(new InstanceToSymbolAttributeWrapper(a)));

            // Room definitions come from the room manager's factory for the same command data.
            // They are materialised once because the same list is wrapped twice below.
            var roomManager = RevitExternalRoomAttributeManager.Create(this.data);
            List<IExternalAttributeDefinition> roomAttributes = roomManager.GetAllExternalAttributeDefinitions().ToList();

            // Each room definition is wrapped here for the instance-to-room direction. The next
            // step wraps the same definitions again for the opposite direction, so every room
            // attribute appears in two forms.
            roomAttributes.ForEach(a => res.Add(new InstanceToRoomAttributeWrapper(a)));

            // Add room attributes, pointing to instances.
            roomAttributes.ForEach(a => res.Add(new InstanceFromRoomAttributeWrapper(a)));

            // Add host attributes pointing at instances.
            instanceAttributes.ForEach(a => res.Add(new InstanceHostAttributeWrapper(a)));

            // Add article attributes, stepping over instances and pointing directly to the master.
            articleAttributes.ForEach(a => res.Add(new InstanceHostTypeAttributeWrapper(a)));

            // The caller receives the concrete list. Adding or removing entries does not affect
            // later calls, because each call builds a new list.
            return res;
        }

        /// <summary>
        /// The body is empty, so a persisted configuration element whose external attribute cannot
        /// be found is left as it is and no exception is raised.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {
        }

        /// <summary>
        /// Passes the current Categories and the command data's document to the
        /// GetInstanceParameterDefinitions extension, so the result depends on both at the time of
        /// the call.
        /// </summary>
        private IEnumerable<Definition> GetDefinitions()
        {
            return
                this.Categories.GetInstanceParameterDefinitions(this.data.Document);
        }
    }
}
