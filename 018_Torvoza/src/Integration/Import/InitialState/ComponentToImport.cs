/*
 * Builds a view of one component being imported from a set of linked instance occurrences, each
 * pairing a modelled instance with a planned database occurrence and, through them, an article, a
 * room and a system. Nearly every property is recomputed from the stored instance list on each
 * read, so results follow the linked data rather than cached values. The database occurrence and
 * system are looked up through the two manager services on demand. The system membership is
 * attached afterwards through a chaining call and feeds the system-related properties, which treat
 * an unset membership as absent.
 */
namespace Integration.Import.InitialState
{
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Syntax;

    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Matching;

    public class ComponentToImport : IDomainObject, IAmCreateOccurrenceTarget
    {
        private readonly IList<LinkedInstanceOccurrence> instances;

        private readonly IOccurrencesManager occurrencesManager;

        private readonly IPlannedSystemsManager systemsManager;

        /// <summary>
        /// A null sequence becomes an empty list and null entries are dropped, then the result is
        /// copied into a list once, so later enumerations all see the same instances.
        /// </summary>
        public ComponentToImport(IEnumerable<LinkedInstanceOccurrence> instances,IOccurrencesManager occurrencesManager,IPlannedSystemsManager systemsManager)
        {
            this.instances = (instances ?? Enumerable.Empty<LinkedInstanceOccurrence>()).IgnoreNulls().ToList();
            this.occurrencesManager = occurrencesManager;
            this.systemsManager = systemsManager;
        }

        /// <summary>
        /// Sets the membership on this same object and returns it so the call can be chained; until
        /// it is called, SystemMembership is null.
        /// </summary>
        public ComponentToImport WithSystemMembership(SystemToImport system)
        {
            SystemMembership = system;
            return this;
        }

        public SystemToImport SystemMembership { get; private set; }

        public IEnumerable<string> InstanceInModelIds
        {
            get { return Instances.GetModelledInstances().IgnoreNulls().Where(x => !x.IsEmpty()).Select(x=> x.Id.Value); }
        }

        public IEnumerable<string> InstanceInModelDescriptions
        {
            get { return Instances.GetModelledInstances().IgnoreNulls().Where(x => !x.IsEmpty()).Select(x => !string.IsNullOrWhiteSpace(x.Description)?x.Description:x.Id.ToString()); }
        }

        public bool OccurrenceInDbExists
        {
            get { return OccurrenceInDbId.HasValue; }
        }

        public Maybe<PlannedOccurrenceId> OccurrenceInDbId
        {
            get {
                // Yields Nothing when no non-empty occurrence id is found; because of Single(),
                // more than one non-empty id makes the read throw instead of picking one.
                return Instances.GetPlannedOccurrences().Select(x => x.Id).Where(x => !x.IsEmpty()).Select(x => x.AsMaybe()).DefaultIfEmpty(Maybe<PlannedOccurrenceId>.Nothing).Single();                
                }
        }

        public Maybe<IPlannedOccurrence> OccurrenceInDb
        {
            // Unlike OccurrenceInDbId, this takes the first planned occurrence and does not filter
            // out empty ones.
            get { return Instances.GetPlannedOccurrences().Select(x => x.AsMaybe()).DefaultIfEmpty(Maybe<IPlannedOccurrence>.Nothing).First(); }
        }

        public IEnumerable<Domain.System> InDbOccurrenceMemberOfSystems
        {
            get
            {
                // Loads the occurrence again through the manager by id to get its system
                // memberships, and gives an empty sequence when there is no occurrence.
                return OccurrenceInDb.Take(po => occurrencesManager.GetByID(po.Id).MemberOfSystems).Else(
                        () => Enumerable.Empty<Domain.System>());
            }
        }

        public string OccurrenceInDbDescription
        {
            get
            {
                // Blank descriptions are skipped and the rest are joined with ", ", for example
                // "Pump" and "Valve" give "Pump, Valve"; with none left, DefaultIfEmpty supplies
                // the empty string so Aggregate does not throw.
                return
                    Instances.GetPlannedOccurrences().IgnoreNulls().Select(x => x.Description).Where(x => !string.IsNullOrEmpty(x)).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
            }
        }

        public IEnumerable<string> ArticleInModelDescriptions
        {
            get { return InModelArticles.Select(x => x.Description); }
        }

        private IEnumerable<IModelledArticle> InModelArticles
        {
            get
            {
                // Follows each instance to its modelled article, skipping nulls at every step and
                // empty articles, then removes duplicates.
                return Instances.Select(x => x.Modelled).IgnoreNulls().Select(x => x.Article).IgnoreNulls().Select(x => x.Modelled).IgnoreNulls().Where(x => !x.IsEmpty()).Distinct();
            }
        }

        public bool ArticleInDbExists
        {
            get { return InModelInstanceInDbArticleId.HasValue; }
        }

        /// <summary>
        /// Only meaningful when ArticleInDbExists is true, because it reads Value from a possibly
        /// empty Maybe.
        /// </summary>
        public PlannedArticleId InDbArticleId
        {
            get
            {
                return InModelInstanceInDbArticleId.Value;
            }
        }

        private Maybe<PlannedArticleId> InModelInstanceInDbArticleId
        {
            get
            {
                var found = from articleId in InModelInstanceInDbArticles.ToList()
                            select articleId;
                // Exactly one distinct article id is required: none, or two different ids such as
                // A and B, both give Nothing, so mixed articles count as not found.
                return found.Count() != 1 ? Maybe<PlannedArticleId>.Nothing : found.First().AsMaybe();
            }
        }

        private IEnumerable<PlannedArticleId> InModelInstanceInDbArticles
        {
            get
            {
                return
                    Instances.Select(x => x.Modelled).IgnoreNulls().Select(x => x.Article).IgnoreNulls()
                        .Select(x => x.Planned).IgnoreNulls().Select(x => x.Id).IgnoreNulls().Where(x => !x.IsEmpty()).Distinct();
            }
        }

        public IEnumerable<LinkedInstanceOccurrence> Instances
        {
            get { return instances; }
        }

        public bool RoomInDbExists
        {
            // True only when exactly one distinct room, compared by Id, is reached; several
            // different rooms count as not existing.
            get { return RoomsInDb.Count() == 1; }
        }

        public string RoomInDbDescription
        {
            get
            {
                // Each room is shown by its description, or by its id when the description is
                // empty, joined with ", ", and gives an empty string when there are no rooms.
                return
                   RoomsInDb.Select(x => !string.IsNullOrEmpty(x.Description) ? x.Description : x.Id.ToString()).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
            }
        }

        private IEnumerable<IPlannedRoom> RoomsInDb
        {
            get
            {
                return
                    Instances.Select(x => x.Planned).IgnoreNulls().Select(x => x.Room).IgnoreNulls().Select(
                            x => x.Planned).IgnoreNulls().Distinct(x => x.Id).ToList();
            }
        }

        public bool SystemMembershipExistsInGaltenix
        {
            get
            {
                // The array holds at most one element, so SingleOrDefault yields null when there
                // is no membership, no planned system, or an empty id.
                var systemInDb =
                    new[] { SystemMembership }.IgnoreNulls().Select(x => x.Content.Planned).IgnoreNulls().
                        Where(x => !x.Id.IsEmpty()).Select(x => systemsManager.GetByID(x.Id)).SingleOrDefault();
                // Checks that the database occurrence is already a member of the planned system of
                // the membership, by comparing system ids.
                return systemInDb != null && ExistingSystemMembershipsInDb.Any(x => x.Id == systemInDb.Id);
            }
        }

        private IEnumerable<Domain.System> ExistingSystemMembershipsInDb
        {
            get
            {
                // Reads OccurrenceInDbId again here and relies on OccurrenceInDbExists having just
                // confirmed a value.
                var occurrenceInDb = OccurrenceInDbExists ? occurrencesManager.GetByID(OccurrenceInDbId.Value) : null;
                return occurrenceInDb == null ? Enumerable.Empty<Domain.System>() : occurrenceInDb.MemberOfSystems;
            }
        }

        public Maybe<PlannedSystemId> SystemIdInDb
        {
            get
            {
                return
                   new[] { SystemMembership }.IgnoreNulls().Select(x => x.Content).IgnoreNulls().Select(x => x.Planned).IgnoreNulls().Select(
                        x => x.Id).Where(x => !x.IsEmpty()).Select(x => x.AsMaybe()).DefaultIfEmpty(Maybe<PlannedSystemId>.Nothing).Single();
            }
        }

        public bool MembershipExistsInModel
        {
            // Requires a membership, at least one non-empty modelled instance id and a modelled
            // side on the membership content.
            get { return SystemMembership != null && InstanceInModelIds.Any() && SystemMembership.Content.HasModelled(); }
        }

        public bool SystemExistsInDb
        {
            get { return SystemMembership!=null && SystemMembership.Content.HasPlanned(); }
        }

        public string SystemInDbDesccription
        {
            get
            {
                if (SystemMembership == null)
                {
                    return string.Empty;
                }
                return SystemMembership.SystemInDbDescription;
            }
        }

        public string SystemIdInModel
        {
            get
            {
                // When no non-empty modelled id exists, SingleOrDefault yields the default of the
                // id type, which is then cast to string.
                return (string)new[] { SystemMembership }.IgnoreNulls().Select(x => x.Content).IgnoreNulls().Select(x => x.Modelled).IgnoreNulls().Select(x => x.Id).Where(x => !x.IsEmpty()).SingleOrDefault();                
            }
        }
    }
}
