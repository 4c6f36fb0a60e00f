/*
 * Builds every linked instance occurrence inside the selected system scope. It gets the selected
 * modelled and planned system pairs, matches instances in that scope, and then adds article, room
 * and system information one step at a time. Each step widens the record type through a translate
 * function. Finally each record is mapped to a LinkedInstanceOccurrence. Both explicit Get
 * implementations return the same sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Matching
{
    public class LinkedInstanceOccurrenceProvider : ILinkedInstanceOccurrenceProvider
    {
        private readonly InstanceLinksProvider instancesInfoLoader;
        private readonly InstanceWithArticleLinksProvider articleInfoLoader;
        private readonly InstanceWithRoomLinksProvider roomInfoLoader;
        private readonly InstanceWithSystemLinksProvider systemInfoLoader;
        private readonly ISystemModelledVsPlannedProvider<SystemModelledVsPlanned> selectedSystemProvider;

        public LinkedInstanceOccurrenceProvider(InstanceLinksProvider instancesInfoLoader, 
            InstanceWithArticleLinksProvider articleInfoLoader, 
            InstanceWithRoomLinksProvider roomInfoLoader, 
            InstanceWithSystemLinksProvider systemInfoLoader, 
            ISystemModelledVsPlannedProvider<SystemModelledVsPlanned> selectedSystemProvider)
        {
            this.instancesInfoLoader = instancesInfoLoader;
            this.articleInfoLoader = articleInfoLoader;
            this.roomInfoLoader = roomInfoLoader;
            this.systemInfoLoader = systemInfoLoader;
            this.selectedSystemProvider = selectedSystemProvider;
        }

        public IEnumerable<LinkedInstanceOccurrence> GetWithinScope()
        {
            var selectedSystemModelledVsPlanned = selectedSystemProvider.GetSelectedSystemLink();
            // Scope comes from the selected systems, so a change in the selection changes which
            // instances are matched.
            var simplyInstances = instancesInfoLoader.MatchInScope(selectedSystemModelledVsPlanned);
            var instancesWithArticle = simplyInstances.ExtendWith(articleInfoLoader);
            var instancesWithRoom = instancesWithArticle.ExtendWith(roomInfoLoader, InstanceWithRoomAndArticle.TranslateFunc);
            var instancesWithSystem = instancesWithRoom.ExtendWith(systemInfoLoader, InstanceWithSystemAndRoomAndArticle.TranslateFunc);
            var mapper = new MapToLinkedInstanceOccurrence();
            // Select is lazy, so the mapping runs each time the caller enumerates the result.
            return instancesWithSystem.Select(mapper.Translate);
        }

        /// <summary>
        /// Both provider interfaces send callers to GetWithinScope.
        /// </summary>
        IEnumerable<LinkedInstanceOccurrence> IProvideWith<IEnumerable<LinkedInstanceOccurrence>>.Get()
        {
            return GetWithinScope();
        }

        IEnumerable<LinkedInstanceOccurrence> IProvideWithMany<LinkedInstanceOccurrence>.Get()
        {
            return GetWithinScope();
        } 
    }
}
