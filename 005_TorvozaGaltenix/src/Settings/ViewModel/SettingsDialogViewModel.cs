/*
 * Builds the settings dialog as a two-level menu: top-level groups, each holding sub-entries that
 * receive a factory delegate for their detail pane instead of a built pane. The groups that appear
 * depend on the user's room, equipment and TDB write rights, while the purchase, project and
 * advanced groups are added for every user. Most sub-entries open a table editor page made from a
 * table name, column descriptors, an optional WHERE condition and an ordering, all running through
 * the one shared SQL executer. A few open general preference pages keyed by a section name. Before
 * the dialog switches panes or closes, the current pane is checked for unsaved changes, and the
 * user can save, continue or cancel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Domain;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.View;
using PGK.Extensions;
using Infrastructure.Extensions;
using IProject = Domain.IProject;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    using IItemCache = Domain.Services.IItemCache;
    using Article = Domain.Article;
    using Occurrence = Domain.Occurrence;
    using Room = Domain.Room;
    /// <summary>
    /// View model for the settings dialog, holding the menu entries and the pane shown beside them.
    /// Detail is never null after construction: it starts as an empty pane and later changes only
    /// through SwitchToDetail.
    /// </summary>
    public class SettingsDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Copied from the project at construction. It is escaped and inserted into the
        /// project-scoped WHERE clauses, and it is handed to the logo pane and to the project
        /// persisters.
        /// </summary>
        readonly string projectId;
        readonly ISqlExecuter executer;
        readonly IUserPermission user;
        readonly IItemCache itemCache;


        /// <summary>
        /// Built once in the constructor and never replaced, because the field is readonly. The
        /// visible groups therefore reflect the user's rights at the moment the dialog was created.
        /// </summary>
        readonly IEnumerable<SettingsMenuEntryViewModel> menuEntries;
        public IEnumerable<SettingsMenuEntryView> MenuEntryViews
        {
            get
            {
                // Projects each group to its view. The projection is lazy and runs again on every
                // get, but it returns the same view objects each time, because each view is
                // created once in CreateMenu.
                return menuEntries.Select(x => x.View);
            }
        }

        /// <summary>
        /// The can-execute predicate is CheckForModifications itself. Asking whether the command
        /// may run can therefore show the unsaved-changes prompt, and a Yes answer saves the pane
        /// at that point.
        /// </summary>
        public DelegateCommand CloseCommand { get; private set; }
        /// <summary>
        /// The pane currently shown. Bindings learn of a change through Notify in SwitchToDetail.
        /// </summary>
        public IDetail Detail { get; private set; }

        /// <summary>
        /// The order matters here. The fields must be set before GetMenuEntries, because the
        /// sub-menu factories read user, executer, projectId and itemCache. Detail must be set
        /// before any command query, because CheckForModifications reads Detail.IsDirty.
        /// </summary>
        public SettingsDialogViewModel(IProject project, ISqlExecuter executer, IUserPermission user, IItemCache itemCache)
        {
            this.projectId = project.Id;
            this.executer = executer;
            this.user = user;
            this.itemCache = itemCache;

            // Runs eagerly. Most sub-menu factories postpone their database work into lambdas, but
            // CreateItemResponsibilityGroupSubMenu reads itemCache here, while the dialog is being
            // built.
            this.menuEntries = GetMenuEntries();

            // Placeholder pane, so that Detail.IsDirty can be read before any sub-entry is chosen.
            // It is assigned directly rather than through SwitchToDetail, so it has no Close
            // subscription.
            Detail = new EmptySettingsDetailViewModel();

            this.CloseCommand = new DelegateCommand(_ => Close(),
                                                    _ => CheckForModifications());

            // Raises the change notification so that views bound before construction finished pick
            // up the menu.
            Notify(() => MenuEntryViews);
        }

        /// <summary>
        /// The order of entries in this list is the order the groups are shown. For example, a user
        /// with none of the room, equipment or TDB write rights gets exactly three groups:
        /// purchase, project and advanced.
        /// </summary>
        IEnumerable<SettingsMenuEntryViewModel> GetMenuEntries()
        {
            var entries = new List<SettingsMenuEntryViewModel>();

            // A single right, room write permission, unlocks two groups: the room group and the
            // standard-room group.
            if (user.RoomRights.HasWritePermission())
            {
                // The room composite-attribute entry passes false, so its label key is the plain
                // LANG_COMPOSITE_ATTRIBUTES with no type suffix. The article, occurrence and
                // product entries below each get a suffixed key.
                entries.Add(CreateMenu
                (
                    Language.GetLang("LANG_ROOMS"),
                    new List<SettingsSubMenuEntryViewModel>
                    {
                        CreateRoomGeneralSettingsSubMenu(),
                        CreateRoomFunctionStructureSubMenu(),
                        CreateRoomFunctionCalculationSubMenu(),
                        CreateRoomCoreFieldsSubMenu(),
                        CreateRoomMeasurementsSubMenu(),
                        GetCompositeAttributeMenu(NameToTypeMapping.GetNameForType<Room>(), false)
                    }
                ));

                entries.Add(CreateMenu
                (
                     Language.GetLang("LANG_STANDARD_ROOMS"),
                     new List<SettingsSubMenuEntryViewModel>
                     {
                        CreateRoomTemplateGeneralSettingsSubMenu(),
                        CreateRoomTemplateCoreFieldsSubMenu(),
                     }
                ));
            }

            // The two equipment-list entries edit the same table, split by its type column. The
            // first condition also matches rows whose type is NULL, so untyped rows appear among
            // the ordinary lists and not among the finishes.
            if (user.EquipmentRights.HasWritePermission())
            {
                entries.Add(CreateMenu
                (
                    Language.GetLang("LANG_EQUIPMENT"),
                    new List<SettingsSubMenuEntryViewModel>
                    {
                        CreateItemGeneralSettingsSubMenu(),
                        CreateItemFunctionStructureSubMenu(),
                        CreateItemResponsibilityGroupSubMenu(),
                        CreateItemEquipmentListTypeSubMenu("LANG_EQUIPMENT_LISTS", "WHERE (type <> 'Finish' OR type IS NULL)", () => string.Empty),
                        CreateItemEquipmentListTypeSubMenu("LANG_EQUIPMENT_LISTS_FINISHES", "WHERE (type = 'Finish')", () => "Finish"),
                        CreateItemEquipmentSubMenu(),
                        CreateItemPrioritoySubMenu(),
                        CreateItemOwnersSubMenu(),
                        CreateItemBudgetGroupsSubMenu(),
                        CreateItemNkknSubMenu(),
                        CreateItemStatusExistingItemsSubMenu(),
                        CreateItemSubItemCategoriesSubMenu(),
                        GetCompositeAttributeMenu(NameToTypeMapping.GetNameForType<Article>()),
                        GetCompositeAttributeMenu(NameToTypeMapping.GetNameForType<Occurrence>()),
                        GetCompositeAttributeMenu(NameToTypeMapping.GetNameForType<Product>()),
                    }
                ));
            }

            // Added with no rights check, unlike the room, equipment and MIDAFEN groups.
            entries.Add(CreateMenu
            (
                Language.GetLang("LANG_PURCHASE"),
                new List<SettingsSubMenuEntryViewModel>
                {
                    CreateProcurementGeneralSettingsSubMenu(),
                    CreateProcurementCurrenciesSubMenu(),
                    CreateProcurementLifetimeCostSubMenu(),
                    CreateProcurementEvaluationTableSubMenu(),
                    CreateProcurementConsignationStatusOptionsSubMenu(),
                    CreateProcurementConsignationStatusTypesSubMenu(),
                    CreateProcurementCosignationStatusSubMenu(),
                    CreateProcurementOfferedItemsSubMenu()
                }
            ));

            // The MIDAFEN group needs TDB write rights.
            if (user.TdbRights.HasWritePermission())
            {
                entries.Add(CreateMenu
                (
                    Language.GetLang("LANG_MIDAFEN"),
                    new List<SettingsSubMenuEntryViewModel>
                    {
                        CreateMidafenGeneralSettingsSubMenu(),
                        CreateMidafenStatusOptionsSubMenu(),
                        CreateMidafenRoleSettingsSubMenu(),
                        CreateMidafenLocationSettingsSubMenu(),
                        CreateMidafenComponentTypeSettingsSubMenu(),
                        CreateMidafenSystemGroupSettingsSubMenu(),
                        CreateMidafenComponentSuggestionSettingSubMenu(),
                        CreateMidafenContractSettingsSubMenu()
                    }
                ));
            }

            // The preferences validator for the "classification-numbering" setting returns null,
            // meaning the edit is allowed, when the user has system write rights; otherwise it
            // returns the localized denial message. The user-administration pane resolves its
            // column builder from Container.Instance only when the pane is created.
            entries.Add(CreateMenu
            (
                Language.GetLang("LANG_PROJECT"),
                new List<SettingsSubMenuEntryViewModel>
                {
                    CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "project")
                                                                                .WithValidator("classification-numbering", x => user.SystemRights.HasWritePermission() ? null : Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING"))),
                    CreateSubMenu(Language.GetLang("LANG_LOGOS"), () => new LogoEditDetailViewModel(new LogoEditDetailView(), projectId)),
                    CreateSubMenu(Language.GetLang("LANG_USERADM"), () => new UsersListViewModel(new UsersListView(), Container.Instance.Get<IColumnBuilder>(), executer)),
                    CreateClassificationSettingsSubMenu(),
                    CreateClassificationStatusSettingsSubMenu()
                }
            ));

            // Added for every user.
            entries.Add(CreateMenu
            (
                Language.GetLang("LANG_ADVANCED_SETTINGS"),
                new List<SettingsSubMenuEntryViewModel>
                {
                    CreateAdvancedSettingsSubMenu(),
                    CreateAdvancedSettingsReportsSubMenu(),
                    CreateAdvancedSettingsOtherExportsSubMenu(),
                }
            ));

            // The list is returned as is, so at least three groups are always present.
            return entries;
        }

        SettingsSubMenuEntryViewModel CreateRoomFunctionCalculationSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_GROUP_CALCULATION"),
                () => Page
                (
                    "zone_type",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).AutoGenerated(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("enable_areas", DbType.Boolean)
                    }
                ).HelpText("LANG_ENABLE_DISABLE_AREAS_CALCULATION_HELP_TEXT")
            );
        }

        /// <summary>
        /// Preference page for the "rooms" section, extended with one extra field stored in a
        /// different table: room_prefix in the project table, in the row whose id is the escaped
        /// current project id.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomGeneralSettingsSubMenu()
        {
            // The validator returns an error only for non-blank values longer than 5 characters;
            // an empty string means valid. For example, "ABCDEF" (6 characters) is rejected,
            // "ABCDE" passes, and a whitespace-only value passes whatever its length.
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "rooms")
                .WithExtraColumn((ExtraColumn)new ExtraColumn("project", "room_prefix", $"id = '{Infrastructure.Data.DBUtil.EscapeString(projectId)}'", "LANG_ROOM_PREFIX",
                        "LANG_ROOM_PREFIX_HELP_TEXT", DbType.String).ValidateFor(x => (!string.IsNullOrWhiteSpace(x) && x.Length > 5) ? Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty)));
        }

        /// <summary>
        /// Function-structure names are stored per project. project_id is a hidden key column that
        /// defaults to the current project, and the rows shown are filtered to that project and
        /// ordered by "no". The key is made of project_id, no and name together.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomFunctionStructureSubMenu()
        {
            // The default for "no" counts only this project's rows. If this project's highest no
            // is 4, a new row gets 5, whatever other projects hold.
            return CreateSubMenu
            (
                Language.GetLang("LANG_FUNCTIONSTRUCTURE"),
                () => PageWhere
                (
                    "room_function_structure_name",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("project_id").Key().Hidden().Default(() => projectId),
                        new SettingsColumn("no", DbType.Int32).ReadOnly().AsPosition("project_id")
                                                              .Default(DefaultPositionLambda("room_function_structure_name", "no", $"WHERE project_id = '{Infrastructure.Data.DBUtil.EscapeString(projectId)}'")).Key(),
                        new SettingsColumn("name").Key(),
                    },
                    $"WHERE room_function_structure_name.project_id = '{Infrastructure.Data.DBUtil.EscapeString(projectId)}'",
                    "no"
                ).HelpText("LANG_ROOM_FUNCTIONSTRUCTURE_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Single-column page in which the name is the whole key, so duplicate names conflict with
        /// each other.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomProgrammedAreaSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_PROG_SQM_LONG"),
                () => Page("sqm_name", new List<ISettingsColumn> { new SettingsColumn("name").Key() }).HelpText("LANG_PROG_SQM_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// The position default takes the maximum over the whole table, with no WHERE clause. New
        /// fields are therefore appended after every existing row.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomCoreFieldsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_ROOMDESCRIPTIONFIELDS"),
                () => Page
                (
                    "room_description_field",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition()
                            .Default(DefaultPositionLambda("room_description_field", "position")),
                        new SettingsColumn("read_only", DbType.Boolean)
                    }
                ).HelpText("LANG_ROOMDESCRIPTIONFIELDS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// data_type is a drop-down whose displayed text is data_type.symbol and whose stored value
        /// is data_type.id. WithNullValues adds a choice to leave it empty.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomMeasurementsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_ROOMMEASURMENTFIELDS"),
                () => Page
                (
                    "room_measurement_type",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition()
                            .Default(DefaultPositionLambda("room_measurement_type", "position")),
                        new SettingsColumn("data_type", "LANG_DATA_TYPE", DbType.Int32).ForValues(() => executer.FromTable("data_type").ComboValues("symbol", "id").Invoke().WithNullValues()),
                        new SettingsColumn("read_only", DbType.Boolean)
                    }
                ).HelpText("LANG_ROOMMEASURMENTFIELDS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Same preference page type as the others, opened on the "room-templates" section.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomTemplateGeneralSettingsSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), this.executer, "room-templates"));
        }

        /// <summary>
        /// Mirrors the room description fields page, but edits standard_room_description_field.
        /// Positions again default to the table-wide maximum plus one.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateRoomTemplateCoreFieldsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_STANDARDROOMDESCRIPTIONFIELDS"),
                () => Page
                (
                    "standard_room_description_field",
                    new List<ISettingsColumn>()
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition()
                            .Default(DefaultPositionLambda("standard_room_description_field", "position")),
                        new SettingsColumn("read_only", DbType.Boolean)
                    }
                ).HelpText("LANG_STANDARDROOMDESCRIPTIONFIELDS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Preference page for the "equipment" section.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemGeneralSettingsSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "equipment"));
        }

        /// <summary>
        /// "no" is read-only and defaults to the table-wide maximum plus one. Unlike the room
        /// structure it is not marked AsPosition and not scoped to a project. The trailing "no"
        /// argument is the page ordering.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemFunctionStructureSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_FUNCTIONSTRUCTURE"),
                () => Page
                (
                    "article_func_structure_name",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("no", DbType.Int32).ReadOnly().Default(DefaultPositionLambda("article_func_structure_name", "no")),
                        new SettingsColumn("name").Key()
                    },
                    "no"
                ).HelpText("LANG_EQUIPMENT_FUNCTIONSTRUCTURE_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// This method does its work while the menu is built, not when the page opens. It reads the
        /// status classification types from itemCache and adds one multi-select column per type.
        /// The same columns list is captured by the page lambda and reused every time the page is
        /// created.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemResponsibilityGroupSubMenu()
        {
            var columns = new List<ISettingsColumn>
            {
                new SettingsColumn("responsibility").Key(),
                new SettingsColumn("name").NotNull()
            };

            // Since C# 5 each foreach iteration has its own classificationType variable, so every
            // column's lambdas keep the id of their own type and not the last one.
            foreach (var classificationType in itemCache.Items<ClassificationType>().Where(ct => ct.IsStatus))
            {
                // The selections are stored as rows of article_responsibility_classification_map,
                // keyed by responsibility. The display query joins the mapped entry codes with
                // string_agg, limited to this type. The last argument turns a picked code back
                // into its classification_entry id within the same type; for type id 7 both
                // queries filter on e.type_id = 7.
                columns.Add(new SettingsColumn("classification_entry_id", classificationType.Name, DbType.Int32)
                                .ForValues(() => GetClassificationEntries(classificationType.Id))
                                .MultiSelect("responsibility",
                                             "article_responsibility_classification_map",
                                             alias => $@"select string_agg(e.code, ',')
                                    FROM article_responsibility_classification_map m join classification_entry e ON(e.id = m.classification_entry_id)
                                    WHERE m.responsibility = {alias}.responsibility AND e.type_id = {classificationType.Id}",
                                              $"(select e.id from classification_entry e where e.code = ? AND e.type_id = {classificationType.Id})"));
            }

            // Because columns was filled eagerly, status types added to the cache after the dialog
            // opened do not appear until a new dialog is built.
            return CreateSubMenu
            (
                Language.GetLang("LANG_RESPONSIBILITY_GROUPS"),
                () => Page("article_responsibility", columns).HelpText("LANG_RESPONSIBILITY_GROUPS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Category rows belong to an equipment list, which must be set. The drop-down offers only
        /// lists whose type is 'Finish', showing each list's name and storing its id.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemEquipmentSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_EQUIPMENT_CATEGORIES"),
                () => Page
                (
                    "equipment_list_category",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).AutoGenerated(),
                        new SettingsColumn("equipment_list_type_id", "LANG_EQUIPMENT_LIST", DbType.Int32)
                            .ForValues(() => executer.FromTable("equipment_list_type", "WHERE type = 'Finish'").ComboValues("name", "id").Invoke().WithNullValues()).NotNull(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition()
                            .Default(DefaultPositionLambda("equipment_list_category", "position")),
                        new SettingsColumn("data_type_id", "LANG_DATA_TYPE", DbType.Int32).ForValues(() => executer.FromTable("data_type").ComboValues("symbol", "id").Invoke().WithNullValues()),
                        new SettingsColumn("article_level_id", "LANG_TYPE_GROUP", DbType.Int32).ForValues(() => GetValuesForItemGroup().WithNullValues())
                    }
                ).HelpText("LANG_EQUIPMENT_CATEGORIES_HELP_TEXT")
            );
        }

        /// <summary>
        /// Priority codes are keys, and the validator rejects non-blank codes longer than 2
        /// characters. For example, "A1" is accepted and "A12" is rejected.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemPrioritoySubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_PRIORITY"),
                () => Page
                (
                    "article_room_priority",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("priority", DbType.String).Key().ValidateFor(x => (!string.IsNullOrWhiteSpace(x) && x.Length > 2) ? Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty),
                        new SettingsColumn("description").NotNull()
                    }
                ).HelpText("LANG_PRIORITY_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Single key column, so each owner name can appear only once.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemOwnersSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_OWNERS"),
                () => Page("article_room_owner", new List<ISettingsColumn> { new SettingsColumn("name").Key() }).HelpText("LANG_OWNERS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Budget groups are keyed by "no", and each needs a name.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemBudgetGroupsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_BUDGETGROUPS"),
                () => Page
                (
                    "budget_group",
                     new List<ISettingsColumn>
                     {
                        new SettingsColumn("no").Key(),
                        new SettingsColumn("name").NotNull()
                     }
                ).HelpText("LANG_BUDGETGROUPS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Both code and reference use the same more-than-5-character check. Only code is a key;
        /// reference may stay empty because it has no NotNull.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemNkknSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_NKKN"),
                () => Page
                (
                    "nkkn_group",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("code", DbType.String).Key().ValidateFor(x => (!string.IsNullOrWhiteSpace(x) && x.Length > 5) ? Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("description"),
                        new SettingsColumn("reference", DbType.String).ValidateFor(x => (!string.IsNullOrWhiteSpace(x) && x.Length > 5) ? Language.GetLang("LANG_VALUE_TO_LONG_ERROR") : string.Empty)
                    }
                ).HelpText("LANG_NKKN_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// The label is two localized strings joined with " - ", in the order status, then existing
        /// equipment.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemStatusExistingItemsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_STATUS") + " - " + Language.GetLang("LANG_EXISTING_EQUIPMENT"),
                () => Page
                (
                    "article_existing_equipment_status",
                    new List<ISettingsColumn> { new SettingsColumn("name").Key() }
                ).HelpText("LANG_STATUS_EXISTING_EQUIPMENT_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Sub-item categories carry an optional type group taken from the same cached item-group
        /// values as the equipment categories.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemSubItemCategoriesSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_SUB_ITEM_CATEGORIES"),
                () => Page
                (
                    "article_sub_category",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).AutoGenerated(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("article_level_id", "LANG_TYPE_GROUP", DbType.Int32).ForValues(() => GetValuesForItemGroup().WithNullValues())
                    }
                ).HelpText("LANG_STATUS_EXISTING_SUB_ITEM_CATEGORY_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Preference page for the "purchase" section.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementGeneralSettingsSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "purchase"));
        }

        /// <summary>
        /// Currency name is the key. The rate is stored as a double and the note is free text.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementCurrenciesSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CURRENCIES"),
                () => Page
                (
                    "currency",
                    new List<ISettingsColumn>()
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("note"),
                        new SettingsColumn("rate", DbType.Double)
                    }
                ).HelpText("LANG_CURRENCIES_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Lifetime-cost categories are keyed by name; "no" is a plain integer column with no
        /// default and no position handling.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementLifetimeCostSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_LIFETIME_COST"),
                () => Page
                (
                    "lifetimecost_category",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("no", DbType.Int32)
                    }
                ).HelpText("LANG_LIFETIME_COST_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Each criterion name is a key and carries a double weight.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementEvaluationTableSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_EVALUATION_TABLE"), () => Page("evaluation_matrix_criteria", new List<ISettingsColumn>
            {
                new SettingsColumn("criteria").Key(),
                new SettingsColumn("weight", DbType.Double),
            }).HelpText("LANG_EVALUATION_TABLE_TABLE_HELP_TEXT"));
        }

        /// <summary>
        /// Status options are keyed by the status and type pair. The type choices come from the
        /// type column of consignation_order_status_type.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementConsignationStatusOptionsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CONSIGNATION_STATUS_OPTIONS"),
                () =>
                {
                    const string tableName = "consignation_order_status_option";
                    var columns = new List<ISettingsColumn>
                    {
                        new SettingsColumn("status").Key(),
                        new SettingsColumn("type").Key().ForValues(executer.FromTable("consignation_order_status_type").Column("type")),
                        new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition("type")
                            .Default(DefaultPositionLambda("consignation_order_status_option", "position"))
                    };

                    return Page(tableName, columns).HelpText("LANG_CONSIGNATION_STATUS_OPTIONS_TABLE_HELP_TEXT");
                }
            );
        }

        /// <summary>
        /// Editing this table changes which types the status-options page above offers in its type
        /// drop-down.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementConsignationStatusTypesSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CONSIGNATION_STATUS_TYPES"),
                () => Page
                (
                    "consignation_order_status_type",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("type").Key(),
                        new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition()
                        .Default(DefaultPositionLambda("consignation_order_status_type", "position"))
                    }
                ).HelpText("LANG_CONSIGNATION_STATUS_TYPES_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Equipment status options: status is the key, and position defaults to the table-wide
        /// maximum plus one.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementCosignationStatusSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CONSIGNATION_EQUIPMENT_STATUS_OPTIONS"),
                () => Page
                (
                    "consignation_equipment_status_option",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("status").Key(),
                        new SettingsColumn("position", DbType.Int32).ReadOnly().AsPosition()
                        .Default(DefaultPositionLambda("consignation_equipment_status_option", "position"))
                    }
                ).HelpText("LANG_CONSIGNATION_EQUIPMENT_STATUS_OPTIONS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// The label joins two localized strings with " - ", putting offered articles before
        /// status.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateProcurementOfferedItemsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_OFFERED_ARTICLES") + " - " + Language.GetLang("LANG_STATUS"),
                () => Page
                (
                    "offered_article_status",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("status").Key(),
                        new SettingsColumn("number", DbType.Int32)
                    }
                ).HelpText("LANG_OFFERED_ARTICLES_STATUS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Same validator as the project preferences: "classification-numbering" can be edited only
        /// with system write rights, and otherwise the denial message is returned.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenGeneralSettingsSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "midafen")
                .WithValidator("classification-numbering", x => user.SystemRights.HasWritePermission() ? null : Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING")));
        }

        /// <summary>
        /// One-column table of status values; the status text is its own key.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenStatusOptionsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_STATUS_TYPES"),
                () => Page
                (
                    "tdb_element_status",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("status").Key()
                    }
                ).HelpText("LANG_STATUS_TYPES_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// One-column table of relation roles.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenRoleSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_ROLES"),
                () => Page
                (
                    "tdb_relation_role",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("role").Key()
                    }
                ).HelpText("LANG_ROLES_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Locations are keyed by "no", need a name and allow an optional description.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenLocationSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_LOCATION"),
                () => Page
                (
                    "tdb_location",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("no").Key(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("description")
                    }
                ).HelpText("LANG_LOCATION_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Component types have a two-part key of classification and name. view_type choices are
        /// read from the type column of tdb_component_classification_view_type.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenComponentTypeSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_COMPONENT_TYPE"),
                () => Page
                (
                    "tdb_component_classification",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("classification").Key(),
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("examples"),
                        new SettingsColumn("synonyms"),
                        new SettingsColumn("view_type").ForValues(executer.FromTable("tdb_component_classification_view_type").Column("type"))
                    }
                ).HelpText("LANG_COMPONENT_TYPE_TABLE_HELP_TEXT")
            );
        }

        SettingsSubMenuEntryViewModel CreateMidafenSystemGroupSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_SYSTEM_CLASSIFICATIONS"),
                () => Page
                (
                    "tdb_system_classification",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).Key(),
                        new SettingsColumn("system_number").NotNull(),
                        new SettingsColumn("name"),
                        new SettingsColumn("view_type").ForValues(executer.FromTable("tdb_component_classification_view_type").Column("type"))
                    }
                ).HelpText("LANG_SYSTEM_CLASSIFICATIONS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Both key columns are drop-downs filled from the two classification tables above. Each
        /// suggestion therefore pairs an existing system id with an existing component
        /// classification.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenComponentSuggestionSettingSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_COMPONENT_SUGGESTION"),
                () => Page
                (
                    "tdb_system_component_classification_suggestion",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("system_classification").Key().ForValues(executer.FromTable("tdb_system_classification").Column("id")),
                        new SettingsColumn("component_classification").Key().ForValues(executer.FromTable("tdb_component_classification").Column("classification")),
                        new SettingsColumn("component_name").NotNull()
                    }
                ).HelpText("LANG_COMPONENT_SUGGESTION_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// The only page built with ProjectPage. Its rows are filtered to the current project, and
        /// its saves go through persisters that carry the project id.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateMidafenContractSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CONTRACTS"),
                () => ProjectPage
                (
                    "tdb_contract",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("no").Key(),
                        new SettingsColumn("name").NotNull()
                    }
                ).HelpText("LANG_CONTRACTS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// This page and the status page below both edit classification_type. They split it by
        /// is_status, so each row is shown on only one of the two pages.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateClassificationSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_CLASSIFICATION"),
                () => PageWhere
                (
                    "classification_type",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).AutoGenerated(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("is_number_giving", "LANG_CLASSIFICATION_IS_NUMBER_GIVING", DbType.Boolean),
                        new SettingsColumn("is_system_classification", "LANG_FOR_SYSTEMS", DbType.Boolean),
                        new SettingsColumn("is_type_classification", "LANG_FOR_ITEMS", DbType.Boolean),
                        new SettingsColumn("is_room_classification", "LANG_FOR_ROOMS", DbType.Boolean),
                    },
                    "is_status = false"
                ).HelpText("LANG_CLASSIFICATION_TYPE_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// is_status is hidden and defaults to true.ToString(), which is "True". Rows added here
        /// therefore match this page's filter and stay visible on it.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateClassificationStatusSettingsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_STATUS"),
                () => PageWhere
                (
                    "classification_type",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id", DbType.Int32).AutoGenerated(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("is_sequential", "LANG_IS_SEQUENTIAL", DbType.Boolean),
                        new SettingsColumn("is_system_classification", "LANG_FOR_SYSTEMS", DbType.Boolean),
                        new SettingsColumn("is_type_classification", "LANG_FOR_ITEMS", DbType.Boolean),
                        new SettingsColumn("is_room_classification", "LANG_FOR_ROOMS", DbType.Boolean),
                        new SettingsColumn("is_occurrence_classification", "LANG_FOR_OCCURRENCES", DbType.Boolean),
                        new SettingsColumn("is_offered_article_classification", "LANG_FOR_PRODUCTS", DbType.Boolean),
                        new SettingsColumn("is_status", "LANG_IS_STATUS_CLASSIFICATION", DbType.Boolean).Hidden().Default(() => true.ToString()),
                        new SettingsColumn("has_due_date", "LANG_CLASSIFICATION_HAS_DUE_DATE", DbType.Boolean)
                    },
                    "is_status = true"
                ).HelpText("LANG_CLASSIFICATION_STATUS_TYPE_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// Export definitions; every column except the key must be filled in.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateAdvancedSettingsOtherExportsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_OTHER_EXPORTS"),
                () => Page
                (
                    "export",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("name").Key(),
                        new SettingsColumn("description").NotNull(),
                        new SettingsColumn("flag_no", DbType.Int32).NotNull(),
                        new SettingsColumn("type").NotNull(),
                        new SettingsColumn("uri").NotNull()
                    }
                ).HelpText("LANG_OTHER_EXPORTS_TABLE_HELP_TEXT")
            );
        }

        /// <summary>
        /// NoAdd leaves only existing reports editable. report_id, built_in and parent are
        /// read-only, and the ordering string "name, built_in" is passed through as the page
        /// ordering.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateAdvancedSettingsReportsSubMenu()
        {
            return CreateSubMenu
            (
                Language.GetLang("LANG_REPORT_VIEW"),
                () => Page
                (
                    "report",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("report_id", "LANG_ID", DbType.Int32).Key().ReadOnly(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("built_in", DbType.Boolean).ReadOnly(),
                        new SettingsColumn("xsl_path"),
                        new SettingsColumn("flag_no", DbType.Int32).NotNull(),
                        new SettingsColumn("static_choices").NotNull(),
                        new SettingsColumn("parent", DbType.UInt32).ReadOnly()
                    },
                    "name, built_in"
                ).HelpText("LANG_REPORT_VIEW_TABLE_HELP_TEXT").NoAdd()
            );
        }

        /// <summary>
        /// Preference page for the "advanced" section.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateAdvancedSettingsSubMenu()
        {
            return CreateSubMenu(Language.GetLang("LANG_PREFERENCES"), () => new SettingsGeneralViewModel(new SettingsGeneralView(), executer, "advanced"));
        }

        /// <summary>
        /// Composite attributes for every target type live in one table, and each page shows one
        /// type's rows through whereClause. The same clause scopes the position default, so
        /// positions are numbered per target type. New rows get target_type filled in through the
        /// hidden default.
        /// </summary>
        SettingsSubMenuEntryViewModel GetCompositeAttributeMenu(string targetType, bool getDomainObjectName = true)
        {
            // Lowercasing here, in the position filter and in the target_type default keeps stored
            // values and filters in the same case.
            string whereClause = $"WHERE target_type = '{targetType.ToLower()}'";

            // Wraps the "columns" column in ArraySettingsColumn<T>, where T is the domain type
            // mapped from targetType, passing the plain column as the constructor argument.
            // Activator.CreateInstance throws if no such constructor exists. The wrapper is built
            // only inside the page lambda, so this runs when the page opens.
            var columnsAction = (Func<ISettingsColumn, ISettingsColumn>)((input) => (ISettingsColumn)Activator.CreateInstance(typeof(ArraySettingsColumn<>).MakeGenericType(NameToTypeMapping.GetTypeForName(targetType)), input));

            return CreateSubMenu
            (
                Language.GetLang("LANG_COMPOSITE_ATTRIBUTES" + (getDomainObjectName ? "_" + targetType.ToUpper() : string.Empty)),
                () => PageWhere
                (
                    "composite_attribute",
                    new List<ISettingsColumn>
                    {
                        new SettingsColumn("id").AutoGenerated(),
                        new SettingsColumn("name").NotNull(),
                        new SettingsColumn("displaygroup").NotNull(),
                        new SettingsColumn("tooltip"),
                        new SettingsColumn("show_in_pane", DbType.Boolean),
                        new SettingsColumn("picture", "LANG_COMPOSITE_ATTRIBUTE", DbType.String).NotNull(),
                        columnsAction(new SettingsColumn("columns", "LANG_FIELDS", DbType.String){ HelpText = Language.GetLang("LANG_FORMAT_TEMPLATE_SETTINGS_HELP")}),
                        new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition().Default(DefaultPositionLambda("composite_attribute", "position", whereClause)),
                        new SettingsColumn("target_type").Hidden().Default(() => targetType.ToLower())
                    },
                    whereClause,
                    "position"
                )
            );
        }

        /// <summary>
        /// Null until GetValuesForItemGroup first runs, then reused for as long as this view model
        /// lives. Level changes made while the dialog is open are therefore not picked up.
        /// </summary>
        IEnumerable<ComboValue> valuesForItemGroup;

        /// <summary>
        /// Each item shows its full level number (from the SQL function full_article_level_no),
        /// then ": ", then its name, and stores level_id. The ??= style assignment caches any
        /// non-null result, including an empty one.
        /// </summary>
        IEnumerable<ComboValue> GetValuesForItemGroup() => valuesForItemGroup ?? (valuesForItemGroup = executer.FromTable("article_func_structure").ComboValues("full_article_level_no(level_id)||': '||name", "level_id", "full_article_level_no(level_id)").Invoke());

        /// <summary>
        /// Lists every responsibility group as "responsibility — name", using Constants.EM_DASH
        /// with a space on each side. As an iterator it queries only when enumerated, and the using
        /// block closes the reader when enumeration ends or the enumerator is disposed.
        /// </summary>
        IEnumerable<string> GetEquipmentListTypeDescriptions()
        {
            var command = @"SELECT responsibility, name from article_responsibility";

            // Passes no named parameters and the default ExecuteMethod and ErrorHandling, because
            // the query has no placeholders.
            using (var reader = CSQLQuery.ExecuteQuery(command, (IReadOnlyDictionary<string, object>)null, default(ExecuteMethod), default(ErrorHandling)))
            {
                while (!reader.EOF)
                {
                    yield return reader.FieldGetStringByName("responsibility") + " " + Constants.EM_DASH + " " + reader.FieldGetStringByName("name");
                    // Moves to the next row. Without it EOF would never become true and the loop
                    // would yield the same row forever.
                    reader.Skip(1);
                }
            }
        }

        /// <summary>
        /// Same "code — name" format as the responsibility list, limited to one classification
        /// type. The type id is bound to the ? placeholder rather than written into the SQL text.
        /// </summary>
        IEnumerable<string> GetClassificationEntries(int classificationTypeId)
        {
            var command = @"SELECT code, name from classification_entry WHERE type_id = ?";
            var prams = new List<object>() { classificationTypeId };

            using (var reader = CSQLQuery.ExecuteQuery(command, prams.ToArray()))
            {
                while (!reader.EOF)
                {
                    yield return reader.FieldGetStringByName("code") + " " + Constants.EM_DASH + " " + reader.FieldGetStringByName("name");
                    reader.Skip(1);
                }
            }
        }

        /// <summary>
        /// Delete guard for equipment-list rows. It returns whether the delete may go ahead, with
        /// the message to show. The id is the first original value, which for these pages is the id
        /// column, since it is listed first.
        /// </summary>
        Tuple<bool, string> CheckForExistingEquipment(SettingsRow row)
        {
            var id = row.OriginalValues.First();
            // A row without an id has never been saved, so nothing can reference it and the delete
            // is allowed with no message.
            if (string.IsNullOrWhiteSpace(id))
            {
                return new Tuple<bool, string>(true, string.Empty);
            }

            // Counts references in both room quantities and standard-room quantities. UNION ALL
            // matters: with plain UNION, two equal counts such as 2 and 2 would collapse into one
            // row, and the sum would be 2 instead of 4.
            var reader = CSQLQuery.ExecuteQuery("SELECT sum(c) FROM (select count(*) as c from article_room_quantity WHERE equipment_list_type_id = ? UNION ALL select count(*) as c FROM article_std_room_quantity WHERE equipment_list_type_id = ?) as tmp;", new object[] { id, id });
            // If no row comes back, the reference count is unknown, so the delete is refused.
            if (reader.EOF)
            {
                return new Tuple<bool, string>(true, Language.GetLang("LANG_CANNOT_DELETE_EXISTING_EQUIPMENT"));
            }

            var countobj = reader.FieldGetObject(1);
            // Allowed only when the combined count is zero. For example, 2 room rows plus 1
            // standard-room row sum to 3 and refuse the delete. The message goes back whether or
            // not the delete is allowed.
            return new Tuple<bool, string>(Convert.ToInt32(countobj.ToString()) == 0, Language.GetLang("LANG_CANNOT_DELETE_EXISTING_EQUIPMENT"));
        }

        /// <summary>
        /// Each group's SubmenuSelected event is routed to this dialog, so every selection passes
        /// through the unsaved-changes check.
        /// </summary>
        SettingsMenuEntryViewModel CreateMenu(string name, IEnumerable<SettingsSubMenuEntryViewModel> submenues)
        {
            var menu = new SettingsMenuEntryViewModel(new SettingsMenuEntryView(), name, submenues);
            menu.SubmenuSelected += Menu_SubmenuSelected;

            return menu;
        }

        /// <summary>
        /// Passes the factory on unchanged. No pane, table or query is created here, so building
        /// the menu stays cheap except where a factory method does work eagerly.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateSubMenu(string name, Func<IDetail> detailGenerator)
        {
            return new SettingsSubMenuEntryViewModel(new SettingsSubMenuEntryView(), name, detailGenerator);
        }

        /// <summary>
        /// Builds the ordinary and the finish equipment-list pages from one template.
        /// whereCondition both filters the rows and scopes the position default, so each type split
        /// numbers its positions separately. defaultValueFunc fills the hidden type column for new
        /// rows: string.Empty for ordinary lists and "Finish" for finishes.
        /// </summary>
        SettingsSubMenuEntryViewModel CreateItemEquipmentListTypeSubMenu(string name, string whereCondition, Func<string> defaultValueFunc)
        {
            return CreateSubMenu
            (
                Language.GetLang(name),
                () =>
                {
                    var settingsPage = PageWhere
                    (
                        "equipment_list_type",
                        new List<ISettingsColumn>
                        {
                            new SettingsColumn("id").AutoGenerated(),
                            new SettingsColumn("name").NotNull(),
                            new SettingsColumn("position", DbType.Int32).NotNull().AsPosition().ReadOnly().Default(DefaultPositionLambda("equipment_list_type", "position", whereCondition)),
                            new SettingsColumn("responsibility").ForValues(() => GetEquipmentListTypeDescriptions())
                                .MultiSelect("equipment_list_type_id", "equipment_list_type_responsibility_map",
                               alias => $@"select string_agg(m.responsibility, ',')
                                        FROM equipment_list_type_responsibility_map m
                                        WHERE m.equipment_list_type_id = {alias}.id"),
                            new SettingsColumn("type").Hidden().Default(defaultValueFunc)
                        },
                        whereCondition
                    ).HelpText("LANG_EQUIPMENT_LISTS_TABLE_HELP_TEXT").OnDelete(CheckForExistingEquipment);

                    // The permission is read from ProjectBase.CurrentInstance.CurrentUser each
                    // time the predicate runs, not from the user passed to the constructor, and it
                    // uses the ordering of the PermissionLevel enum.
                    return settingsPage.CanDeleteIf(() => ProjectBase.CurrentInstance.CurrentUser.EquipmentRights <= PermissionLevel.ReadWrite);
                }
            );
        }

        /// <summary>
        /// Page over the whole table: the WHERE condition passed to SettingsTable is null.
        /// </summary>
        SettingsPageViewModel Page(string tableName, IEnumerable<ISettingsColumn> columns, string ordering = null)
        {
            return new SettingsPageViewModel(new SettingsPageView(), new SettingsTable(executer, tableName, columns, null, ordering));
        }

        /// <summary>
        /// Same as Page, but with a WHERE condition. Some callers pass it with the WHERE keyword
        /// and some pass only the condition; it is forwarded unchanged.
        /// </summary>
        SettingsPageViewModel PageWhere(string tableName, IEnumerable<ISettingsColumn> columns, string whereCondition, string ordering = null)
        {
            return new SettingsPageViewModel(new SettingsPageView(), new SettingsTable(executer, tableName, columns, whereCondition, ordering));
        }

        /// <summary>
        /// Pairs the project filter with project-aware insert, update and delete persisters. All
        /// three get the same table and project id, so the page shows and writes rows for the
        /// current project.
        /// </summary>
        SettingsPageViewModel ProjectPage(string tableName, IEnumerable<ISettingsColumn> colunms)
        {
            var table = new SettingsTable(executer, tableName, colunms, $"WHERE project_id = '{Infrastructure.Data.DBUtil.EscapeString(projectId)}'");
            return new SettingsPageViewModel(new SettingsPageView(), table, new ProjectInsertPersister(table, projectId), new ProjectUpdatePersister(table, projectId), new ProjectDeletePersister(table, projectId));
        }

        /// <summary>
        /// Switches panes only when CheckForModifications allows it. On Cancel nothing changes: the
        /// old pane stays and no group is told of the selection.
        /// </summary>
        void Menu_SubmenuSelected(SettingsSubMenuEntryViewModel obj)
        {
            if (CheckForModifications())
            {
                SwitchToDetail(obj.Detail);

                // Every group is told, including the one that raised the event, so each can update
                // its own sub-entries.
                menuEntries.ForEach(x => x.OnSubmenuSelected(obj));
            }
        }

        /// <summary>
        /// Returns true without asking when the pane is clean. When it is dirty, Cancel returns
        /// false, Yes saves and then returns true, and any other answer returns true without
        /// saving.
        /// </summary>
        bool CheckForModifications()
        {
            if (Detail.IsDirty)
            {
                var answer = AskFor(Language.GetLang("LANG_DATA_CHANGED_DESC"), Language.GetLang("LANG_WARNING"));
                if (answer == MessageBoxResult.Cancel)
                {
                    return false;
                }

                if (answer == MessageBoxResult.Yes)
                {
                    Detail.SaveChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// Hooks the new pane's Close event to the dialog's base Close, so a pane can close the
        /// whole dialog. Notify then updates the bound pane.
        /// </summary>
        void SwitchToDetail(IDetail obj)
        {
            Detail = obj;
            Detail.Close += base.Close;
            Notify(() => Detail);
        }

        /// <summary>
        /// Returns a function rather than a value, so the maximum is queried again each time a
        /// default is needed. Rows added earlier are therefore counted. For example, a maximum of 4
        /// gives "5". whereClause limits which rows count toward the maximum.
        /// </summary>
        Func<string> DefaultPositionLambda(string table, string column, string whereClause = null)
        {
            return () => (Convert.ToInt32(executer.FromTable(table, whereClause).Max(column).Invoke()) + 1).ToString();
        }
    }

}
