/*
 * Builds the full list of attribute definitions that an element instance can expose for attribute
 * syncing. GetAllExternalAttributeDefinitions starts with a fixed list of built-in parameters,
 * parameter names and a few special attributes, then adds the instance parameter definitions that
 * GetDefinitions reads from the document for Categories. It then reuses the article and room
 * managers' definitions, wrapping each one. Its own base list is wrapped again for host and super
 * component access. Categories is the only settable state, and it is read on every call, so
 * changing it changes the next result.
 */
using Autodesk.Revit.DB;
using Integration;
using Integration.Concepts;

using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;

using Languages;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    using Language = Languages.Language;
    /// <summary>
    /// Each call of GetAllExternalAttributeDefinitions rebuilds its result from scratch. Nothing is
    /// cached between calls, so the document and the other managers are queried again every time.
    /// </summary>
    public class RevitExternalInstanceAttributeManager : IRevitExternalInstanceAttributeManager
    {
        /// <summary>
        /// Command context for the current Revit session. It is passed to the article and room
        /// managers and supplies the document that GetDefinitions reads parameter definitions from.
        /// </summary>
        private readonly IRevitCommandData data;
        
        /// <summary>
        /// Chains to the two-argument constructor, using the categories returned by
        /// RevitExternalArticleAttributeManager.GetDefaultCategories for the same data. The
        /// category list therefore comes from the same source the article side uses.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data)
            : this(data, RevitExternalArticleAttributeManager.GetDefaultCategories(data))
        {

        }

        /// <summary>
        /// Both arguments are stored as given, without null checks. A null categories list reaches
        /// RevitUtils.GetInstanceParameterDefinitions unchanged the next time definitions are
        /// built.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            Categories = categories;
        }

        /// <summary>
        /// Constant answer; it does not depend on the document or on Categories.
        /// </summary>
        public bool SupportsAttributeCreation { get { return true; } }

        /// <summary>
        /// Settable after construction. GetDefinitions reads it at call time, so assigning a new
        /// list changes which document parameter definitions the next
        /// GetAllExternalAttributeDefinitions call includes.
        /// </summary>
        public IList<Category> Categories { get; set; }

        /// <summary>
        /// Result order is fixed: the base list E (fixed entries plus document definitions), then
        /// article wrappers A, room-to and room-from wrappers R each, host E, host type A, super
        /// component E, super component type A. The total is 3E + 3A + 2R; with E=120, A=30 and
        /// R=10 that gives 360 + 90 + 20 = 470 entries.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // A fresh list on each call, so callers never share or mutate a previous result
            // through this method.
            var res = new List<IExternalAttributeDefinition>();
            // The element name comes first, from its own definition class rather than from a
            // BuiltInParameter value.
            res.Add(new ElementNameAttributeDefinition());

            // Each entry casts an integer to BuiltInParameter and BuiltInParameterGroup. The
            // trailing boolean varies from entry to entry and is passed through unchanged. Entries
            // are grouped by the group value they share.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002051), (BuiltInParameterGroup)(-5000100), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002052), (BuiltInParameterGroup)(-5000100), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002050), (BuiltInParameterGroup)(-5000100), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140362), (BuiltInParameterGroup)(-5000100), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1010106), (BuiltInParameterGroup)(-5000100), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001203), (BuiltInParameterGroup)(-5000100), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1013201), (BuiltInParameterGroup)(-5000100), true));
            // These three attributes use dedicated classes instead of a parameter and group pair,
            // and they sit inside the first group's block of the list.
            res.Add(new ElementGlobalIdAttribute());
            res.Add(new ElementIfcGuidAttribute());
            res.Add(new ModelNameAttribute());

            // The next block shares one group value; the trailing flag again differs between
            // entries.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1004005), (BuiltInParameterGroup)(-5000101), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012805), (BuiltInParameterGroup)(-5000101), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012806), (BuiltInParameterGroup)(-5000101), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001301), (BuiltInParameterGroup)(-5000101), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001300), (BuiltInParameterGroup)(-5000101), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001304), (BuiltInParameterGroup)(-5000101), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001305), (BuiltInParameterGroup)(-5000101), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001362), (BuiltInParameterGroup)(-5000101), false));

            // Two entries share one group value and the third uses a different one, so blocks are
            // separated by the parameters listed, not strictly by group.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001210), (BuiltInParameterGroup)(-5000105), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001208), (BuiltInParameterGroup)(-5000105), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001209), (BuiltInParameterGroup)(-5000103), false));

            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012100), (BuiltInParameterGroup)(-5000114), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012101), (BuiltInParameterGroup)(-5000114), true));

            // This overload adds a display name. Enum.GetName yields the enum member name for the
            // cast value, or null if that value is not a defined BuiltInParameter member in the
            // referenced API.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001952), (BuiltInParameterGroup)(-5000119), Enum.GetName(typeof(BuiltInParameter), (BuiltInParameter)(-1001952)), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001352), (BuiltInParameterGroup)(-5000119), Enum.GetName(typeof(BuiltInParameter), (BuiltInParameter)(-1001352)), true));
            // Names come from Language.GetLang lookups. Several parameters share one key, for
            // example four entries use LANG_STAIRS, so they carry the same label text.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001951), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_FLOOR"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1002300), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_CEILING"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1007200), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_STAIRS"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1007218), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_STAIRS"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1007201), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_STAIRS"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1007219), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_STAIRS"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1008620), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_RAILINGS"), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1008621), (BuiltInParameterGroup)(-5000119), Language.GetLang("LANG_RAILINGS"), true));
            // The entries from here on in this group use the constructor without a name argument.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001007), (BuiltInParameterGroup)(-5000119), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001107), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001108), (BuiltInParameterGroup)(-5000119), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012829), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001118), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001103), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001122), (BuiltInParameterGroup)(-5000119), true));
            // These two entries switch to another group value in the middle of the block, and the
            // following entries return to the previous group.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001596), (BuiltInParameterGroup)(-5000112), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001119), (BuiltInParameterGroup)(-5000112), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012828), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001117), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001109), (BuiltInParameterGroup)(-5000119), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001105), (BuiltInParameterGroup)(-5000119), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001713), (BuiltInParameterGroup)(-5000119), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1001361), (BuiltInParameterGroup)(-5000119), true));

            // A group of four parameters whose trailing flag is mostly false.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140078), (BuiltInParameterGroup)(-5000173), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140083), (BuiltInParameterGroup)(-5000173), false));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140169), (BuiltInParameterGroup)(-5000173), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140081), (BuiltInParameterGroup)(-5000173), false));

            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140109), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140108), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140104), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140102), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140097), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140037), (BuiltInParameterGroup)(-5000125), true));
            // The literal string overload identifies a parameter by name instead of by
            // BuiltInParameter value. Named and built-in entries are interleaved within this
            // group.
            res.Add(new RevitExternalAttributeDefinition("Cooling Connected Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Lighting Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Other Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140166), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Cooling Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Lighting Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("HVAC Connected Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Other Demand Factor", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Cooling Demand Factor", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140153), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Receptacles Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Lighting Connected Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140088), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Water Heater Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("HVAC Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Cooling Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Receptacles Estimated Demand Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Receptacles Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Other Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140053), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140068), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Other Connected Current", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("HVAC Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140055), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Water Heater Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Receptacles Demand Factor", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Other Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Cooling Estimated Demand", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140151), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140069), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140164), (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition("Water Heater Connected", (BuiltInParameterGroup)(-5000125), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140152), (BuiltInParameterGroup)(-5000125), true));

            // One built-in parameter followed by three name-identified entries in the same group.
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1013405), (BuiltInParameterGroup)(-5000127), true));
            res.Add(new RevitExternalAttributeDefinition("Total Pressure", (BuiltInParameterGroup)(-5000127), true));
            res.Add(new RevitExternalAttributeDefinition("Static Pressure Loss", (BuiltInParameterGroup)(-5000127), true));
            res.Add(new RevitExternalAttributeDefinition("Air Flow", (BuiltInParameterGroup)(-5000127), true));
            
            // Name-identified entries first, then built-in parameters, all in the same group.
            res.Add(new RevitExternalAttributeDefinition("Drain Flow", (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition("External Static Pressure", (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition("Hot Water Flow", (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition("Water Flow", (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition("Water Pressure Drop", (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1150468), (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140325), (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140324), (BuiltInParameterGroup)(-5000113), true));
            res.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140333), (BuiltInParameterGroup)(-5000113), true));


            // Appends every instance parameter definition the document returns for Categories. No
            // duplicate check is made against the fixed entries above, so a definition present in
            // both appears twice.
            var instanceDefinitions = GetDefinitions();
            foreach (var suppliedDefinition in instanceDefinitions)
            {
                // Each document Definition is wrapped in the overload that takes a Definition
                // directly, without a group or flag.
                var definition = new RevitExternalAttributeDefinition(suppliedDefinition);
                res.Add(definition);
            }

            // Snapshot of the base list, taken before any wrappers are added. Host and super
            // component wrappers therefore wrap only base definitions, never article or room
            // wrappers. Iterating res itself while adding to it would also modify the list being
            // enumerated.
            var external = res.ToList();
            // The article manager is built from data alone; this instance's Categories value is
            // not passed to it. The list is materialised once and used for three wrapper kinds.
            var article = new RevitExternalArticleAttributeManager(data).GetAllExternalAttributeDefinitions().ToList();
            article.ForEach(a => 
            {
                // Article definitions reach the instance through a symbol wrapper, one wrapper for
                // each article definition.
                res.Add(new InstanceToSymbolAttributeWrapper(a));
            });

            // The room manager comes from its Create factory. Its definitions are materialised
            // once because they are wrapped twice below.
            var room = RevitExternalRoomAttributeManager.Create(data).GetAllExternalAttributeDefinitions().ToList();
            room.ForEach(a =>
            {
                // First pass over the room definitions: each one gets a to-room wrapper.
                res.Add(new InstanceToRoomAttributeWrapper(a));
            });
            room.ForEach(a =>
            {
                // Second pass over the same room definitions: each one also gets a from-room
                // wrapper, so R room definitions add 2R entries.
                res.Add(new InstanceFromRoomAttributeWrapper(a));
            });

            external.ForEach(a =>
            {
                // Host wrappers cover the whole base snapshot, including the document definitions
                // appended from GetDefinitions.
                res.Add(new InstanceHostAttributeWrapper(a));
            });
            article.ForEach(a =>
            {
                // Host type wrappers reuse the article definitions, just as the symbol wrappers
                // above do.
                res.Add(new InstanceHostTypeAttributeWrapper(a));
            });

            external.ForEach(a =>
            {
                // Super component wrappers again cover the whole base snapshot.
                res.Add(new InstanceSuperComponentAttributeWrapper(a));
            });
            article.ForEach(a =>
            {
                // Super component type wrappers complete the list, again from the article
                // definitions.
                res.Add(new InstanceSuperComponentTypeAttributeWrapper(a));
            });

            // Returns the list with every wrapper in the order it was appended. Nothing is
            // de-duplicated or sorted.
            return res;
        }

        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
            
        }

        /// <summary>
        /// Reads Categories and data.Document at call time. The result is enumerated once by its
        /// only caller shown here.
        /// </summary>
        private IEnumerable<Definition> GetDefinitions()
        {
            return RevitUtils.GetInstanceParameterDefinitions(Categories, data.Document);

        }
    }
}
