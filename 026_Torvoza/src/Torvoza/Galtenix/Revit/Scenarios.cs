/*
 * Hands out plain object tokens that serve as scope identities, where a new object means a new
 * scope. ActiveDocumentScope keeps one token while the current command's document stays the same
 * and valid. It issues a new token when the document changes or becomes invalid, and after a
 * reset. Starting a system components scenario or logging out replaces the selection-change and
 * open-dialog tokens together, and ResetSelectionChangeScope replaces only the first.
 * StartNewSystemComponentsScenario also loads the attribute configurations into
 * SystemComponentsScenario's static fields before renewing those tokens.
 */
using System;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Components;
using Frontend.Infrastructure.DI;
using Infrastructure.Configuration;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit
{
    public static class Scenarios
    {
        private static readonly RevitDocumentScope DocumentScopeHandler = new RevitDocumentScope();

        /// <summary>
        /// This token and OpenDialogScope are null until a reset or scenario start first assigns
        /// them.
        /// </summary>
        public static object SelectionChangeScope { get; private set; }
        public static object OpenDialogScope { get; private set; }
        public static object ActiveDocumentScope
        {
            get
            {
                // With no command data the document is null. Then current is null, the validity
                // check fails, and every read returns a new token.
                var document = CurrentRevitCommandData.Instance?.Document;
                return DocumentScopeHandler.GetScope(document);
            }
        }

        public static void ResetDocument()
        {
            DocumentScopeHandler.Reset();
        }

        public static void ResetSelectionChangeScope()
        {
            SelectionChangeScope = new object();
        }

        public static void ResetLogout()
        {
            DocumentScopeHandler.Reset();
            ResetSystemComponentsScope();
        }

        public static void StartNewSystemComponentsScenario(IRevitCommandData data, IAttributeConfigurationExtended articleAttributeConfiguration = null)
        {
            SetupSystemComponentsScenario(data, articleAttributeConfiguration);
            ResetSystemComponentsScope();
        }

        private static void SetupSystemComponentsScenario(IRevitCommandData data, IAttributeConfigurationExtended currentAttributeConfiguration)
        {
            SystemComponentsScenario.OccurrenceConfig = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));
            // An explicit configuration wins. Otherwise the plugin lookup is deferred until the
            // first Value access, using the data captured here.
            SystemComponentsScenario.ArticleConfig = new Lazy<IAttributeConfigurationExtended>(
                () => currentAttributeConfiguration ?? GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data)));
            SystemComponentsScenario.RoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            SystemComponentsScenario.SpaceConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
        }

        private static void ResetSystemComponentsScope()
        {
            SelectionChangeScope = new object();
            OpenDialogScope = new object();
        }

        private sealed class RevitDocumentScope
        {
            private object scope = new object();
            private Autodesk.Revit.DB.Document current;

            /// <summary>
            /// Reuses the token only when the stored document is still valid and equals the new
            /// one. For example, reading twice with the same open document returns the same object,
            /// while switching documents replaces both the stored document and the token.
            /// </summary>
            public object GetScope(Autodesk.Revit.DB.Document newCurrent)
            {
                if (!IsCurrentValid() || !Equals(current, newCurrent))
                {
                    current = newCurrent;
                    scope = new object();
                }
                return scope;
            }

            public void Reset()
            {
                // With current set to null, the next GetScope always issues a fresh token,
                // whatever document it receives. A full garbage collection is then forced.
                scope = null;
                current = null;
                GC.Collect();
            }

            private bool IsCurrentValid()
            {
                // A null document or one that Revit reports as no longer valid counts as invalid.
                return current?.IsValidObject ?? false;
            }
        }
    }

}
