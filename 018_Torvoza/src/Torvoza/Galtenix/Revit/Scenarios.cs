/*
 * Keeps one static token object for each long-running scenario and gives scenarios a shared place
 * to start or stop. Each start method first stores the command data on the matching scenario class
 * and then replaces the token with a new object. Stop methods only replace the token. This state
 * is static and shared, so a start overwrites the command data any earlier run of the same
 * scenario stored.
 */
using System;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// This allows us to cancel executing scenarios by simply replacing the instances in this class
    /// </summary>
    public class Scenarios
    {
        /// <summary>
        /// This object allows to cancel the ongoing scenario by simply replacing this object with a new one
        /// </summary>
        public static object ItemsInRoomScope { get; set; }
        public static object ItemsInLevelModelScope { get; set; }
        public static object ItemsInLevelModelSpacesScope { get; set; }
        public static object ItemSyncScope { get; set; }
        public static object SelectionChangeScope { get; set; }
        public static object OpenDialogScope { get; set; }
        public static object ComponentLinkingScope { get; set; }
        public static object AttributeConfigurationScope { get; set; }

        /// <summary>
        /// Configurations and command data are set up before the scope tokens are replaced, so a
        /// new token appears only after the scenario state it goes with is in place.
        /// </summary>
        public static void StartNewSystemComponentsScenario(Classes.IRevitCommandData data, Autodesk.Revit.UI.UIDocument uiDocument)
        {
            SetupSystemComponentsScenario(data, uiDocument);
            ResetSystemComponentsScope();
        }

        private static void SetupSystemComponentsScenario(Classes.IRevitCommandData data, Autodesk.Revit.UI.UIDocument uiDocument)
        {
            // The article configuration is wrapped in a Lazy and fetched on first access. The
            // occurrence, room and space configurations are fetched right away, each through a
            // fresh RevitCommandDataWrapper.
            Components.SystemComponentsScenario.OccurrenceConfig = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfigurationTranslated(new Wrappers.RevitCommandDataWrapper(data));
            Components.SystemComponentsScenario.ArticleConfig = new Lazy<Integration.Concepts.IAttributeConfigurationExtended>(() => GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data)));
            Components.SystemComponentsScenario.RoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfigurationTranslated(new Wrappers.RevitCommandDataWrapper(data));
            Components.SystemComponentsScenario.SpaceConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfigurationTranslated(new Wrappers.RevitCommandDataWrapper(data));

            Components.SystemComponentsScenario.CommandData = data;
            Components.SystemComponentsScenario.UIDocument = uiDocument;
        }

        /// <summary>
        /// The system components scenario renews only the selection-change and open-dialog tokens,
        /// and every other scope keeps its current object.
        /// </summary>
        private static void ResetSystemComponentsScope()
        {
            SelectionChangeScope = new object();
            OpenDialogScope = new object();
        }

        public static void StartNewItemsInLevelModelScenario(Classes.IRevitCommandData data)
        {
            SyncScenarios.ItemsInLevelModelScenario.RevitCommandData = data;
            ItemsInLevelModelScope = new object();
        }

        public static void StartNewItemInLevelModelSpacesScenario(Classes.IRevitCommandData data)
        {
            SyncScenarios.ItemsInLevelModelSpacesScenario.RevitCommandData = data;
            ItemsInLevelModelSpacesScope = new object();
        }

        public static void StartNewItemSyncScenario(Classes.IRevitCommandData data)
        {
            SyncScenarios.ItemSyncScenario.RevitCommandData = data;
            ItemSyncScope = new object();
        }

        /// <summary>
        /// Stopping renews the token without clearing the RevitCommandData that the sync scenario
        /// stored.
        /// </summary>
        public static void StopItemSyncScenario()
        {
            ItemSyncScope = new object();
        }

        public static void StartNewItemsInRoomScenario(Classes.IRevitCommandData data)
        {
            SyncScenarios.ItemsInRoomScenario.RevitCommandData = data;
            ItemsInRoomScope = new object();
        }

        public static void StartNewComponentLinkingScenario(Classes.IRevitCommandData data)
        {
            SyncScenarios.ComponentLinkingScenario.RevitCommandData = data;
            ComponentLinkingScope = new object();
        }

        public static void StopComponentLinkingScenario()
        {
            ComponentLinkingScope = new object();
        }
    }
}
