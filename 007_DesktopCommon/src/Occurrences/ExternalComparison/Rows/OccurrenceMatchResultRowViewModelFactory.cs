/*
 * Turns match results, unmatched model instance groups and database-only occurrences into grid row
 * view models, each carrying a status code, a localized message and an icon. The constructor reads
 * the room and article attribute configurations once and builds a fixed table keyed by match
 * result type plus the planned article's to-be-modelled flag. The three CreateForPerspective
 * overloads differ only in how they form that key and which row class they build.
 * OccurrenceMatchResultRowViewModelProvider calls these overloads, and StatusToColorConverter
 * later colours each row by its code.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Desktop.Common.Perspective;
using Domain;
using Frontend.WPF.Icons;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Languages;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
{
    public class OccurrenceMatchResultRowViewModelFactory : IOccurrenceMatchResultRowViewModelFactory
    {
        /// <summary>
        /// Room attribute configuration given to rows that read external values by attribute;
        /// ExternalOccurrencesOnlyRowViewModel uses it in the Articles perspective, where the row's
        /// item is a room.
        /// </summary>
        private readonly IAttributeConfiguration ifcRoomConfiguration;
        /// <summary>
        /// Taken from the Configuration property of the article configuration object, while the
        /// room configuration comes straight from the provider call.
        /// </summary>
        private readonly IAttributeConfiguration ifcArticleConfiguration;

        /// <summary>
        /// Status lookup table whose key pairs a match type with the planned article's
        /// to-be-modelled flag. It is filled once in the constructor and only read afterwards, so
        /// every row built by one factory shares the same OccurrenceMatchStatus objects.
        /// </summary>
        private readonly Dictionary<Tuple<OccurrenceMatchResultType, bool>, OccurrenceMatchStatus> allOccurrenceMatchStatuses;

        public OccurrenceMatchResultRowViewModelFactory(IIfcConfigurationProvider configurationProvider)
        {
            ifcRoomConfiguration = configurationProvider.GetRoomConfiguration();
            ifcArticleConfiguration = configurationProvider.GetArticleConfiguration().Configuration;

            // Codes run from 1 to 11 and follow the bands StatusToColorConverter colours: 1 is OK
            // with a check icon, 2 to 4 get a warning triangle, 5 to 9 the Remove icon, and 10 and
            // 11 no icon. Both flags of LinkedRoomAndQuantityMatch share code 1. Most messages
            // join two language strings with a space, one for the match and one for the flag. The
            // strings are resolved here, so they stay in the language that was active when the
            // factory was built. OnlyModelInstancesWithoutMatchingArticle appears only with false;
            // every other type has both flags.
            allOccurrenceMatchStatuses = new Dictionary<Tuple<OccurrenceMatchResultType, bool>, OccurrenceMatchStatus>
            {
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.LinkedRoomAndQuantityMatch, true),
                    new OccurrenceMatchStatus(1,
                                              Language.GetLang("LANG_OK"),
                                              IconManager.GetCommonImage("CheckCircle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.LinkedRoomAndQuantityMatch, false),
                    new OccurrenceMatchStatus(1,
                                              Language.GetLang("LANG_OK"),
                                              IconManager.GetCommonImage("CheckCircle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.LinkedRoomAndQuantityMismatch, true),
                    new OccurrenceMatchStatus(2,
                                               Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_QUANTITY_MISMATCH") + " "
                                               + Language.GetLang("LANG_THE_ITEM_IS_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("ReportProblemTriangle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.LinkedRoomAndQuantityMismatch, false),
                    new OccurrenceMatchStatus(2,
                                              Language.GetLang("LANG_SEVERITY_WRONG_NOT_TO_BE_MODELED"),
                                              IconManager.GetCommonImage("ReportProblemTriangle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstances, false),
                    new OccurrenceMatchStatus(3,
                                               Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_MODEL_ONLY") + " "
                                               + Language.GetLang("LANG_THE_ITEM_IS_NOT_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("ReportProblemTriangle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstancesWithoutMatchingRoom, true),
                    new OccurrenceMatchStatus(4,
                                               Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_MODEL_ONLY_UNIDENTIFIABLE_ROOM") + " " + Language.GetLang("LANG_THE_ITEM_IS_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("ReportProblemTriangle", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyGaltenixOccurrences, true),
                    new OccurrenceMatchStatus(5,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_GALTENIX_ONLY") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("Remove", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstances, true),
                    new OccurrenceMatchStatus(6,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_MODEL_ONLY") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("Remove", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstancesWithoutMatchingArticle, false),
                    new OccurrenceMatchStatus(7,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_MODEL_ONLY_UNIDENTIFIABLE_ARTICLE"),
                                              IconManager.GetCommonImage("Remove", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.NonRoomOccurrence, true),
                    new OccurrenceMatchStatus(8,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_NON_ROOM_MATCH") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("Remove", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstancesWithoutMatchingRoom, false),
                    new OccurrenceMatchStatus(9,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_MODEL_ONLY_UNIDENTIFIABLE_ROOM") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_NOT_MARKED_WITH_TO_BE_MODELLED"),
                                              IconManager.GetCommonImage("Remove", string.Empty))
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.NonRoomOccurrence, false),
                    new OccurrenceMatchStatus(10,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_NON_ROOM_MATCH") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_NOT_MARKED_WITH_TO_BE_MODELLED"),
                                              null)
                },
                {
                    new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyGaltenixOccurrences, false),
                    new OccurrenceMatchStatus(11,
                                              Language.GetLang("LANG_OCCURRENCE_MATCH_STATUS_GALTENIX_ONLY") + " "
                                              + Language.GetLang("LANG_THE_ITEM_IS_NOT_MARKED_WITH_TO_BE_MODELLED"),
                                              null)
                }
            };
        }


        /// <summary>
        /// Looks up the status for a result that came from the matcher and builds the standard
        /// match row with both configurations.
        /// </summary>
        public OccurrenceMatchResultRowViewModel CreateForPerspective(IOccurrenceMatchResult ocurrenceMatchResult, ModuleType perspectiveType)
        {
            // A result without a planned article counts as not to be modelled, so a
            // NonRoomOccurrence with no planned article maps to (NonRoomOccurrence, false), which
            // gives code 10 and no icon.
            var toBeModeled = false;
            if (ocurrenceMatchResult.PlannedArticle != null)
            {
                toBeModeled = ocurrenceMatchResult.PlannedArticle.ToBeModeled;
            }

            var statusKey = new Tuple<OccurrenceMatchResultType, bool>(ocurrenceMatchResult.OccurrenceMatchResultType, toBeModeled);

            // The indexer throws KeyNotFoundException for a pair that is not in the table, such as
            // OnlyModelInstancesWithoutMatchingArticle with a planned article marked to be
            // modelled.
            OccurrenceMatchStatus status = allOccurrenceMatchStatuses[statusKey];

            // The status is split into code, message and icon, while the row keeps the whole match
            // result and the perspective, which decides which side it shows.
            return new OccurrenceMatchResultRowViewModel(ocurrenceMatchResult, ifcRoomConfiguration, ifcArticleConfiguration, status.Code, status.Message, status.Icon, perspectiveType);
        }

        /// <summary>
        /// Builds a row for model instances grouped by type that have no database counterpart.
        /// </summary>
        public ExternalOccurrencesOnlyRowViewModel CreateForPerspective(IInstanceGroupedForType instanceGroup, ModuleType perspectiveType)
        {
            // The key is fixed to OnlyModelInstances with false, so every such row gets code 3 and
            // its message, whatever article the group holds.
            var statusKey = new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyModelInstances, false);

            OccurrenceMatchStatus status = allOccurrenceMatchStatuses[statusKey];

            return new ExternalOccurrencesOnlyRowViewModel(instanceGroup, ifcRoomConfiguration, ifcArticleConfiguration, status.Code, status.Message, status.Icon, perspectiveType);
        }

        /// <summary>
        /// Builds a row for a database occurrence with no model instance. The status is
        /// GaltenixOnly keyed by the article's flag: code 5 if to be modelled, 11 if not.
        /// </summary>
        public GaltenixOccurrencesOnlyRowViewModel CreateForPerspective(Occurrence occurrence, ModuleType perspectiveType)
        {
            // Unlike the match-result overload, there is no null check here: occurrence.Article
            // must be set, and its flag picks the key directly.
            var statusKey = new Tuple<OccurrenceMatchResultType, bool>(OccurrenceMatchResultType.OnlyGaltenixOccurrences, occurrence.Article.ToBeModeled);

            OccurrenceMatchStatus status = allOccurrenceMatchStatuses[statusKey];

            // This row type reads its values from database items, so no attribute configuration is
            // passed.
            return new GaltenixOccurrencesOnlyRowViewModel(occurrence, status.Code, status.Message, status.Icon, perspectiveType);
        }
    }
}
