/*
 * Builds linked instance-occurrence records for an import scope. It loads the instances matched in
 * that scope, then enriches them in three passes with article, room and system link data, and
 * finally maps each enriched item to a LinkedInstanceOccurrence. The four providers are injected
 * once and reused on every call, and each step materialises its result as a list before the next
 * step starts.
 */
using System.Collections.Generic;
using System.Linq;

using Infrastructure.Extensions;
using Integration.Components;
using Integration.Components.Matching;

namespace Integration.Import.InitialState
{
    public class MatchedInstancesLoader : ILoadAndMatchInstancesWithRelatedItems
    {
        private readonly InstanceLinksProviderOneWayFromModel instancesInfoLoader;
        private readonly InstanceWithArticleLinksProvider articleInfoLoader;
        private readonly InstanceWithRoomLinksProvider roomInfoLoader;
        private readonly InstanceWithSystemLinksProvider systemInfoLoader;

        public MatchedInstancesLoader(InstanceLinksProviderOneWayFromModel instancesInfoLoader, 
                                      InstanceWithArticleLinksProvider articleInfoLoader,
                                      InstanceWithRoomLinksProvider roomInfoLoader, 
                                      InstanceWithSystemLinksProvider systemInfoLoader
                                     )
        {
            this.instancesInfoLoader = instancesInfoLoader;
            this.articleInfoLoader = articleInfoLoader;
            this.roomInfoLoader = roomInfoLoader;
            this.systemInfoLoader = systemInfoLoader;
        }

        public IEnumerable<LinkedInstanceOccurrence> LoadAndMatchInScope( IInstancesAndOccurrencesScope scope )
        {
            var map = new MapToLinkedInstanceOccurrence();

            var instances = instancesInfoLoader.MatchInScope( scope ).AsList();

            // The article pass runs first. The room and system passes build on the previous pass's
            // output and take a TranslateFunc that carries the article (and room) data already
            // gathered into the wider result type.
            var instanceAndArticleInfo = instances.ExtendWith( articleInfoLoader ).AsList();

            var instanceArticleAndRoom = instanceAndArticleInfo
                .ExtendWith( roomInfoLoader, InstanceWithRoomAndArticle.TranslateFunc ).AsList();

            var instanceArticleRoomAndSystem = instanceArticleAndRoom
              .ExtendWith( systemInfoLoader, InstanceWithSystemAndRoomAndArticle.TranslateFunc ).AsList();

            var instanceToSave = instanceArticleRoomAndSystem.AsList();

            // Select maps one to one, so the result has one entry per item left after the last
            // extension pass.
            var transform = instanceToSave.Select( map.Translate ).AsList();

            return transform;
        }
    }
}
