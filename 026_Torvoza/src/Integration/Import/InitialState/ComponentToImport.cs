/*
 * Wraps the linked instance occurrences of one component being imported and answers, on demand,
 * how that component stands in the model and in the database: its modelled instances and articles,
 * its planned occurrence, its room, and its system membership. Every property is recomputed from
 * the stored instance list on each read, so nothing is cached. System questions also depend on the
 * membership set through WithSystemMembership, so that call has to come before them. Some
 * properties also query the occurrences manager or the systems manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.InitialState
{
    public class ComponentToImport : IDomainObject, IAmCreateOccurrenceTarget
    {
        private readonly IList<LinkedInstanceOccurrence> instances;
        private readonly IOccurrencesManager occurrencesManager;
        private readonly IPlannedSystemsManager systemsManager;

        public ComponentToImport(IEnumerable<LinkedInstanceOccurrence> instances, IOccurrencesManager occurrencesManager, IPlannedSystemsManager systemsManager)
        {
            // A null sequence becomes an empty list and null entries are filtered out. The list is
            // copied once, so later changes to the caller's sequence are not seen.
            this.instances = (instances ?? Enumerable.Empty<LinkedInstanceOccurrence>()).IgnoreNulls().ToList();
            this.occurrencesManager = occurrencesManager;
            this.systemsManager = systemsManager;
        }

        /// <summary>
        /// Sets the membership on this same object and returns it, so it can be chained after
        /// construction.
        /// </summary>
        public ComponentToImport WithSystemMembership(SystemToImport system)
        {
            SystemMembership = system;
            return this;
        }

        public SystemToImport SystemMembership { get; private set; }

        public IEnumerable<string> InstanceInModelIds
        {
            get
            {
                return Instances.GetModelledInstances().IgnoreNulls().Where(x => !x.IsEmpty()).Select(x => x.Id.Value);
            }
        }

        public IEnumerable<string> InstanceInModelDescriptions
        {
            get
            {
                // Uses the id as text when the description is blank, so every non-empty modelled
                // instance still produces one entry.
                return Instances.GetModelledInstances().IgnoreNulls().Where(x => !x.IsEmpty()).Select(x => !string.IsNullOrWhiteSpace(x.Description) ? x.Description : x.Id.ToString());
            }
        }

        public bool OccurrenceInDbExists
        {
            get
            {
                return OccurrenceInDbId.HasValue;
            }
        }

        public Maybe<PlannedOccurrenceId> OccurrenceInDbId
        {
            get
            {
                // Single throws if more than one non-empty planned occurrence id is found. With
                // none, the result is Nothing.
                return Instances.GetPlannedOccurrences().Select(x => x.Id).Where(x => !x.IsEmpty()).Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<PlannedOccurrenceId>.Nothing).Single();
            }
        }

        public Maybe<IPlannedOccurrence> OccurrenceInDb
        {
            get
            {
                // Unlike OccurrenceInDbId, this does not skip empty ids and takes the first
                // planned occurrence instead of requiring exactly one.
                return Instances.GetPlannedOccurrences().Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<IPlannedOccurrence>.Nothing).First();
            }
        }

        public IEnumerable<Domain.System> InDbOccurrenceMemberOfSystems
        {
            get
            {
                return OccurrenceInDb.Take(po => occurrencesManager.GetByID(po.Id).MemberOfSystems).Else(() => Enumerable.Empty<Domain.System>());
            }
        }

        public string OccurrenceInDbDescription
        {
            get
            {
                // DefaultIfEmpty keeps Aggregate, which has no seed, from throwing on an empty
                // sequence. For example, descriptions "A" and "B" give "A, B", and none gives "".
                return Instances.GetPlannedOccurrences().IgnoreNulls().Select(x => x.Description).Where(x => !string.IsNullOrEmpty(x)).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
            }
        }

        public IEnumerable<string> ArticleInModelDescriptions
        {
            get
            {
                return InModelArticles.Select(x => x.Description);
            }
        }

        private IEnumerable<IModelledArticle> InModelArticles
        {
            get
            {
                // Follows instance, then modelled, then article, then modelled article, and drops
                // nulls at every step, so an instance missing any link adds nothing.
                return Instances.Select(x => x.Modelled).IgnoreNulls().Select(x => x.Article).IgnoreNulls().Select(x => x.Modelled).IgnoreNulls().Where(x => !x.IsEmpty()).Distinct();
            }
        }

        public bool ArticleInDbExists
        {
            get
            {
                return InModelInstanceInDbArticleId.HasValue;
            }
        }

        public PlannedArticleId InDbArticleId
        {
            get
            {
                // Reads Value without a check, so callers should confirm ArticleInDbExists first.
                return InModelInstanceInDbArticleId.Value;
            }
        }

        private Maybe<PlannedArticleId> InModelInstanceInDbArticleId
        {
            get
            {
                var articles = InModelInstanceInDbArticles.ToList();
                // Zero ids and also two or more distinct ids both give Nothing, so an article
                // counts as existing only when every instance agrees on one planned article.
                if (articles.Count != 1)
                {
                    return Maybe<PlannedArticleId>.Nothing;
                }

                return Maybe.AThing(articles.First());
            }
        }

        private IEnumerable<PlannedArticleId> InModelInstanceInDbArticles
        {
            get
            {
                return Instances.Select(x => x.Modelled).IgnoreNulls().Select(x => x.Article).IgnoreNulls().Select(x => x.Planned).IgnoreNulls().Select(x => x.Id).IgnoreNulls().Where(x => !x.IsEmpty()).Distinct();
            }
        }

        public IEnumerable<LinkedInstanceOccurrence> Instances
        {
            get
            {
                return instances;
            }
        }

        public bool RoomInDbExists
        {
            get
            {
                // True only for exactly one distinct planned room. Instances in two different
                // rooms give false.
                return RoomsInDb.Count() == 1;
            }
        }

        public string RoomInDbDescription
        {
            get
            {
                return RoomsInDb.Select(x => !string.IsNullOrEmpty(x.Description) ? x.Description : x.Id.ToString()).DefaultIfEmpty(string.Empty).Aggregate((res, next) => res + ", " + next);
            }
        }

        private IEnumerable<IPlannedRoom> RoomsInDb
        {
            get
            {
                // ToList means the callers' Count and Select work on one materialised result.
                return Instances.Select(x => x.Planned).IgnoreNulls().Select(x => x.Room).IgnoreNulls().Select(x => x.Planned).IgnoreNulls().Distinct().ToList();
            }
        }

        public bool SystemMembershipExistsInGaltenix
        {
            get
            {
                // Resolves the membership's planned system through the systems manager. With no
                // membership, or an empty id, this gives null and the result is false.
                var systemInDb = SystemMembership.Yield().IgnoreNulls()
                    .Select(x => x.Content.Planned)
                    .IgnoreNulls()
                    .Where(x => !x.Id.IsEmpty())
                    .Select(x => systemsManager.GetByID(x.Id)).SingleOrDefault();

                // Compares ids against the systems the planned occurrence already belongs to, as
                // loaded by the occurrences manager.
                return systemInDb != null && ExistingSystemMembershipsInDb.Any(x => x.Id == systemInDb.Id);
            }
        }

        private IEnumerable<Domain.System> ExistingSystemMembershipsInDb
        {
            get
            {
                // Looks up the occurrence only when a single non-empty planned occurrence id
                // exists. Otherwise the result is an empty sequence.
                var occurrence = OccurrenceInDbExists
                    ? occurrencesManager.GetByID(OccurrenceInDbId.Value)
                    : null;

                return occurrence != null ? occurrence.MemberOfSystems : Enumerable.Empty<Domain.System>();
            }
        }

        public Maybe<PlannedSystemId> SystemIdInDb
        {
            get
            {
                // Gives Nothing when there is no membership, no planned system or an empty id.
                return SystemMembership.Yield().IgnoreNulls()
                    .Select(x => x.Content).IgnoreNulls()
                    .Select(x => x.Planned).IgnoreNulls()
                    .Select(x => x.Id).Where(x => !x.IsEmpty())
                    .Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<PlannedSystemId>.Nothing).Single();
            }
        }

        public bool MembershipExistsInModel
        {
            get
            {
                // The null check comes first, so Content is never read when no membership is set.
                return SystemMembership != null && InstanceInModelIds.Any() && SystemMembership.Content.HasModelled();
            }
        }

        public bool SystemExistsInDb
        {
            get
            {
                return SystemMembership != null && SystemMembership.Content.HasPlanned();
            }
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
                // Returns null, the string default, when the membership has no modelled system or
                // only an empty id.
                return SystemMembership.Yield().IgnoreNulls()
                    .Select(x => x.Content).IgnoreNulls()
                    .Select(x => x.Modelled).IgnoreNulls()
                    .Select(x => x.Id).Where(x => !x.IsEmpty())
                    .SingleOrDefault();
            }
        }
    }
}
