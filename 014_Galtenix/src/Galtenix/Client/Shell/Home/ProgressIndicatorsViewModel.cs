/*
 * Builds the home page progress bars from one SQL query per enumeration. The query counts the
 * project's rooms, the rooms with area and the rooms with an RDS value. When the user has
 * equipment read rights, it adds article counts and one count column per equipment list type
 * visible to that user. After a successful query, the indicators are yielded in a fixed order,
 * each gated by room or equipment rights. A failed query yields a single null element.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Languages;

namespace Galtenix.Client.Shell.Home
{
    internal class ProgressIndicatorsViewModel : ViewModelBase
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IUserPermission permission;
        private readonly IEquipmentListService equipmentListService;

        public ProgressIndicatorsViewModel(ISqlExecuter executer, IProject project, IUserPermission permission, IEquipmentListService equipmentListService)
        {
            this.executer = executer;
            this.project = project;
            this.permission = permission;
            this.equipmentListService = equipmentListService;
        }

        /// <summary>
        /// GetValues is an iterator, so every read returns a new lazy sequence, and each
        /// enumeration runs the query again.
        /// </summary>
        public IEnumerable<ProgressIndicatorViewModel> Values => GetValues();

        public IEnumerable<ProgressIndicatorViewModel> GetValues()
        {
            // Starts empty, so a user without equipment rights gets no per-type columns.
            List<EquipmentListType> equipmentListTypes = Enumerable.Empty<EquipmentListType>().AsList();
            string fields = string.Empty;
            if (permission.EquipmentRights.HasReadPermission())
            {
                equipmentListTypes = equipmentListService.GetAllForUser(permission).AsList();
                // Each type adds a column aliased by its id; for example, Id 7 adds "e7_count".
                // The same alias is read back when that type's indicator is built.
                foreach (EquipmentListType equipmentListType in equipmentListTypes)
                    fields += string.Format(", (SELECT count(*) FROM room_equipment_type WHERE equipment_list_type_id={0}) as e{1}_count ", equipmentListType.Id, equipmentListType.Id);

                // Total articles, and distinct articles referenced by occurrences; both are read
                // only under the same equipment permission check.
                fields += ", (SELECT COUNT(*) FROM article) AS no_articles";
                fields += ", (SELECT COUNT(DISTINCT(article_id)) FROM occurrence) AS no_articles_with_occurrences";
            }

            // Every entry in fields starts with a comma, so it appends directly after the three
            // base columns. With no equipment rights, only no_rooms, no_area and no_rds are
            // selected. rfp_type is compared as a string against '0'.
            string query =
                $@"
                SELECT  count(*) as no_rooms, 
                        count(CASE WHEN actual_sqm > 0 THEN 1 END) as no_area,
                        count(CASE WHEN rfp_type > '0' THEN 1 END) as no_rds
                        {fields}
                FROM room r
                JOIN room_function_structure fs ON r.level=fs.id 
                WHERE fs.project_id=:pid";

            // The project id is bound as the :pid parameter.
            ISqlEnumerableResult res = executer.ExecuteQuery(query, new ParamDictionary { { "pid", project.Id } });
            // On failure, one null is yielded instead of indicators, so consumers must handle a
            // null element.
            if (res.Success)
            {
                int noRooms = res.FieldGetIntByName("no_rooms");
                int noArea = res.FieldGetIntByName("no_area");
                int noRDS = res.FieldGetIntByName("no_rds");

                // Yielded on every successful query: the share of rooms with actual_sqm above
                // zero.
                yield return new ProgressIndicatorViewModel
                    {
                        Label = Language.GetLang("LANG_NO_ROOMS_DESIGNED"),
                        ToolTip = Language.GetLang("LANG_NO_ROOMS_DESIGNED_TOOLTIP"),
                        Maximum = noRooms,
                        FeaturedMeasure = noArea
                    };

                // Room rights gate only this indicator; no_rds is selected regardless.
                if (permission.RoomRights.HasReadPermission())
                {
                    yield return new ProgressIndicatorViewModel
                        {
                            Label = Language.GetLang("LANG_NO_ROOMS_WITH_RDS"),
                            ToolTip = Language.GetLang("LANG_NO_ROOMS_WITH_RDS_TOOLTIP"),
                            Maximum = noRooms,
                            FeaturedMeasure = noRDS
                        };
                }

                // Repeats the check from the query build. The columns read here exist only if both
                // checks agree.
                if (permission.EquipmentRights.HasReadPermission())
                {
                    int noArticles = res.FieldGetIntByName("no_articles");
                    int noArticlesWithOccurrences = res.FieldGetIntByName("no_articles_with_occurrences");

                    yield return new ProgressIndicatorViewModel
                        {
                            Label = Language.GetLang("LANG_NO_ARTICLES_WITH_OCCURRENCES"),
                            ToolTip = Language.GetLang("LANG_NO_ARTICLES_WITH_OCCURRENCES_TOOLTIP"),
                            Maximum = noArticles,
                            FeaturedMeasure = noArticlesWithOccurrences
                        };


                    // One indicator per type, in the order returned by the service. Each compares
                    // its count column against the total room count.
                    foreach (EquipmentListType equipmentListType in equipmentListTypes)
                    {
                        yield return new ProgressIndicatorViewModel
                            {
                                Label = "# " + equipmentListType.Name,
                                ToolTip = Language.GetLang("LANG_NO_ROOMS_WITH_EQUIPMENT_TOOLTIP"),
                                Maximum = noRooms, 
                                FeaturedMeasure = res.FieldGetIntByName($"e{equipmentListType.Id}_count")
                            };
                    }
                }
            }
            else
            {
                // A single null element; the sequence then ends.
                yield return null;
            }
        }
    }
}
