/*
 * Builds the linked instance occurrences for a scope by running one chain of providers. The
 * instances matched from the model come first, then article links, room links and system links are
 * added in that order. At the room and system steps, a translate function combines the new link
 * with the data already gathered. Each result is then mapped to a LinkedInstanceOccurrence.
 */
namespace Integration.Import.InitialState
{
    using System.Collections.Generic;
    using System.Linq;


    using Integration.Components;
    using Integration.Components.Matching;

    public class MatchedInstancesLoader : ILoadAndMatchInstancesWithRelatedItems
    {
        private readonly InstanceLinksProviderOneWayFromModel instancesInfoLoader;

        private readonly InstanceWithArticleLinksProvider articleInfoLoader;

        private readonly InstanceWithRoomLinksProvider roomInfoLoader;

        private readonly InstanceWithSystemLinksProvider systemInfoLoader;

        public MatchedInstancesLoader(InstanceLinksProviderOneWayFromModel instancesInfoLoader, InstanceWithArticleLinksProvider articleInfoLoader, InstanceWithRoomLinksProvider roomInfoLoader, InstanceWithSystemLinksProvider systemInfoLoader){
            this.instancesInfoLoader = instancesInfoLoader;
            this.articleInfoLoader = articleInfoLoader;
            this.roomInfoLoader = roomInfoLoader;
            this.systemInfoLoader = systemInfoLoader;
        }

        public IEnumerable<LinkedInstanceOccurrence> LoadAndMatchInScope(IInstancesAndOccurrencesScope scope)
        {
            var translator = new MapToLinkedInstanceOccurrence();
            // The order of ExtendWith calls matters, because each translate function builds on the
            // combined type from the step before. The final Select is deferred, so the mapping
            // runs only when the result is enumerated.
            return instancesInfoLoader.MatchInScope(scope).ExtendWith(articleInfoLoader).
                ExtendWith(roomInfoLoader, InstanceWithRoomAndArticle.TranslateFunc).ExtendWith(systemInfoLoader, InstanceWithSystemAndRoomAndArticle.TranslateFunc).Select(translator.Translate);
        }
    }
}
