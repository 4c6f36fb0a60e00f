/*
 * Registry that links URI item type names and perspectives to the handler instances injected here.
 * Each entry pairs a perspective with a lowercase type name, and MainForType marks the handler
 * used when only the type name is known. Lookups take the first matching entry in registration
 * order, so the order of the Add calls decides which handler the perspective-only lookup returns.
 * The per-perspective type lookup also stamps the perspective onto the handler it returns, which
 * OccurrenceUriHandler relies on.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Perspective;
using Domain;
using SystemType = Domain.System;

namespace Desktop.Common.Uri
{
    public class UriHandlerMapper
    {
        /// <summary>
        /// Filled only in the constructor; lookups scan it linearly.
        /// </summary>
        private readonly List<UriHandlerMetaData> uriHandlers = new List<UriHandlerMetaData>();

        public UriHandlerMapper(IRoomUriHandler roomUriHandler, IArticleUriHandler articleUriHandler,
            ArticleOccurrenceUriHandler articleOccurrenceUriHandler, IRoomOccurrenceUriHandler roomOccurrenceUriHandler,
            IComponentUriHandler componentUriHandler, IRoomTemplateUriHandler roomTemplateUriHandler,
            ISystemUriHandler systemUriHandler, ProductUriHandler productUriHandler)
        {
            RoomHandler = roomUriHandler;
            ArticleHandler = articleUriHandler;
            ArticleOccurrenceHandler = articleOccurrenceUriHandler;
            RoomOccurrenceHandler = roomOccurrenceUriHandler;
            ComponentHandler = componentUriHandler;
            RoomTemplateHandler = roomTemplateUriHandler;
            SystemHandler = systemUriHandler;
            ProductHandler = productUriHandler;

            // This is the first Rooms entry, so it is also what GetUriHandlerForPerspective
            // returns for Rooms.
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Rooms,
                TypeName = NameToTypeMapping.GetLowerNameForType<Room>(),
                UriHandler = RoomHandler,
                MainForType = true
            });
            // Occurrence appears under three perspectives with a different handler each and is
            // never MainForType, so the single-argument lookup cannot resolve it.
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Rooms,
                TypeName = NameToTypeMapping.GetLowerNameForType<Occurrence>(),
                UriHandler = RoomOccurrenceHandler
            });

            // Registered before Product, so Articles resolves to the article handler when only the
            // perspective is known.
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Articles,
                TypeName = NameToTypeMapping.GetLowerNameForType<Article>(),
                UriHandler = ArticleHandler,
                MainForType = true
            });
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Articles,
                TypeName = NameToTypeMapping.GetLowerNameForType<Occurrence>(),
                UriHandler = ArticleOccurrenceHandler
            });
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Articles,
                TypeName = NameToTypeMapping.GetLowerNameForType<Product>(),
                UriHandler = ProductHandler,
                MainForType = true
            });

            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.RoomTemplates,
                TypeName = NameToTypeMapping.GetLowerNameForType<RoomTemplate>(),
                UriHandler = RoomTemplateHandler,
                MainForType = true
            });

            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Systems,
                TypeName = NameToTypeMapping.GetLowerNameForType<SystemType>(),
                UriHandler = SystemHandler,
                MainForType = true
            });
            uriHandlers.Add(new UriHandlerMetaData
            {
                PerspectiveType = ModuleType.Systems,
                TypeName = NameToTypeMapping.GetLowerNameForType<Occurrence>(),
                UriHandler = ComponentHandler
            });
        }

        public IRoomUriHandler RoomHandler { get; }
        public IArticleUriHandler ArticleHandler { get; }
        public ArticleOccurrenceUriHandler ArticleOccurrenceHandler { get; }
        public IRoomOccurrenceUriHandler RoomOccurrenceHandler { get; }
        public IComponentUriHandler ComponentHandler { get; }
        public IRoomTemplateUriHandler RoomTemplateHandler { get; }
        public ISystemUriHandler SystemHandler { get; }
        public ProductUriHandler ProductHandler { get; }


        public IUriHandler GetHandlerForType(string typename)
        {
            // Ignores perspective and matches only main handlers; for example, the Product name
            // yields ProductHandler, while an unknown name yields null.
            var metaData = uriHandlers.FirstOrDefault(i => typename == i.TypeName && i.MainForType);
            return metaData?.UriHandler;
        }

        public IUriHandler GetHandlerForType(string typename, ModuleType perspective)
        {
            // Exact, case-sensitive comparison, so an item segment matches only if it is spelled
            // exactly like the mapping's lowercase name; with no match the result is null and
            // nothing is stamped.
            var newHandler = uriHandlers.FirstOrDefault(i => i.PerspectiveType == perspective && typename == i.TypeName)?.UriHandler;
            return SetHandlerPerspective(perspective, newHandler);
        }

        public IUriHandler GetUriHandlerForPerspective(ModuleType perspective)
        {
            // Does not set CurrentPerspectiveType; a perspective without an entry gives null,
            // which CreateSearchAction turns into a failed parse.
            return uriHandlers.FirstOrDefault(i => i.PerspectiveType == perspective)?.UriHandler;
        }

        private IUriHandler SetHandlerPerspective(ModuleType perspective, IUriHandler handler)
        {
            if (handler != null)
            {
                handler.CurrentPerspectiveType = perspective;
            }
            return handler;
        }

        /// <summary>
        /// Entry kept private to the mapper; its properties are set once by the object initializers
        /// above.
        /// </summary>
        private sealed class UriHandlerMetaData
        {
            public string TypeName { get; set; }
            public ModuleType PerspectiveType { get; set; }
            public IUriHandler UriHandler { get; set; }
            public bool MainForType { get; set; }
        }
    }
}
