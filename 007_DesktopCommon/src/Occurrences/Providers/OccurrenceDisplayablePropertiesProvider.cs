/*
 * Describes an occurrence to the property pane. DecideType works out the occurrence's kind from
 * its system membership, room and the user's system rights, and stores an icon, a title and the
 * kind in fields. Icon, Label and GetDisplayablePropertiesGroupCollection call it first, because
 * BuildGroupCollection reads the stored kind to pick its groups. GetDisplayablePropertyDefinitions
 * asks for every group whatever the kind. Saving is refused as soon as any occurrence involved has
 * IsRelatedDataReadOnly set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Desktop.Common.Commands;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.Managers;
using Desktop.Common.Occurrences.Commands;
using Desktop.Common.Systems.Commands;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;
using ControlType = Infrastructure.Property.Model.ControlType;

namespace Desktop.Common.Occurrences.Providers
{
    /// <summary>
    /// Property pane of an occurrence (found by the provider manager for Occurrence; the newer form
    /// of 062's SYVARO provider): its kind (system component, component, occurrence in a room or
    /// not) gives icon, title and which groups show - general marks, product, connections (room,
    /// article, sub-article categories, systems), classification for system components, statuses,
    /// the article level's dyn-GUI fields and the composite attributes.
    /// </summary>
    public class OccurrenceDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Occurrence>
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager;
        private readonly IItemCache itemCache;
        private readonly IUserPermission user;
        private readonly ICommandFactory cmdFactory;
        private readonly IOccurrencePermissionService permissionService;
        private readonly IIconHelper iconHelper;
        /// <summary>
        /// These three fields are written only by DecideType, and each is read right after a call
        /// to it.
        /// </summary>
        private ImageSource image;
        private string title;
        /// <summary>
        /// Until DecideType first runs, this holds the enum's default, OccurrenceInRoom.
        /// </summary>
        private OccurrenceType type;
        /// <summary>
        /// Built lazily by GetProductAttribute and reused afterwards.
        /// </summary>
        private AttributeDefinition productAttribute;

        public OccurrenceDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IItemPropertyMapperFactory itemPropertyMapperFactory,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager, IItemCache itemCache, IUserPermission user,
            ICommandFactory cmdFactory, IOccurrencePermissionService permissionService, IIconHelper iconHelper)
            : base(executer, itemPropertyMapperFactory)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.articleLevelInheritedPropertiesManager = articleLevelInheritedPropertiesManager;
            this.itemCache = itemCache;
            this.user = user;
            this.cmdFactory = cmdFactory;
            this.permissionService = permissionService;
            this.iconHelper = iconHelper;
        }

        /// <summary>
        /// Names the four kinds that DecideType assigns, in its order of priority: system
        /// component, component, in a room, neither.
        /// </summary>
        private enum OccurrenceType
        {
            OccurrenceInRoom,
            SystemComponent,
            Component,
            Occurrence
        }

        /// <summary>
        /// Icon and label are worked out on each read: they follow the item's room, article and
        /// system membership.
        /// </summary>
        public override object Icon
        {
            get
            {
                // Recomputed on every read rather than cached, so a change of room or system
                // membership shows at once.
                DecideType();
                return image;
            }
        }

        public override string Label
        {
            get
            {
                DecideType();
                return title;
            }
        }

        /// <summary>
        /// Checked against this user's rights on every read.
        /// </summary>
        public override bool IsReadOnly => Item.IsReadOnly(user);

        /// <summary>
        /// "Created date user" and "Updated date user", only when all four values are loaded.
        /// </summary>
        public override string SubTitle
        {
            get
            {
                // Read once into a local, because every access to Mapper asks the factory again.
                var mapper = Mapper;
                // If any of the four audit values is missing, the subtitle is empty rather than
                // partial.
                if (!Item.HasAttribute(mapper.CreatedProperty) || !Item.HasAttribute(mapper.CreatedByProperty)
                    || !Item.HasAttribute(mapper.UpdatedProperty) || !Item.HasAttribute(mapper.UpdatedByProperty))
                {
                    return string.Empty;
                }

                // Gives two lines, for example "Created <date> <user>" then "Updated <date>
                // <user>", with the words from the language table.
                return string.Format("{0} {1} {2}\n{3} {4} {5}",
                    Language.GetLang("LANG_CREATED"), Item.GetValue(mapper.CreatedProperty), Item.GetValue(mapper.CreatedByProperty),
                    Language.GetLang("LANG_UPDATED"), Item.GetValue(mapper.UpdatedProperty), Item.GetValue(mapper.UpdatedByProperty));
            }
        }

        /// <summary>
        /// Fetched from the factory on each access and cast to the occurrence-specific mapper for
        /// its extra properties.
        /// </summary>
        private OccurrencePropertyMapper Mapper => (OccurrencePropertyMapper)itemPropertyMapperFactory.Get<Occurrence>();

        /// <summary>
        /// Saving is refused while the occurrence's related data is locked.
        /// </summary>
        public override bool Save()
        {
            // Thanks to the short-circuit, base.Save is never called for a locked occurrence.
            return !Item.IsRelatedDataReadOnly && base.Save();
        }

        /// <summary>
        /// One locked occurrence blocks the whole batch.
        /// </summary>
        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            // Materialised once, so the check and the base call see the same providers.
            var all = providers.AsList();
            // Only occurrence providers are checked; other provider types in the batch do not
            // block it.
            if (all.OfType<OccurrenceDisplayablePropertiesProvider>().Any(provider => provider.Item.IsRelatedDataReadOnly))
            {
                return false;
            }

            return base.SaveMultiple(all);
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // The permission service can only lock a property, never unlock one: either it or the
            // base makes the property read-only. A definition that is not an IAttributeDefinition
            // reaches the service as null.
            return permissionService.IsPropertyReadOnly(Item, definition as IAttributeDefinition, user) || base.IsPropertyReadOnly(definition);
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<Occurrence> propertyMapper)
        {
            // Which groups show depends on the kind, so it must be current.
            DecideType();
            return BuildGroupCollection((OccurrencePropertyMapper)propertyMapper, false);
        }

        /// <summary>
        /// Every group whatever the kind, plus the article's and its level's base properties and
        /// the audit fields.
        /// </summary>
        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            var mapper = Mapper;
            // Passing true turns off the kind filter, so the list is complete for any occurrence.
            var definitions = BuildGroupCollection(mapper, true).Definitions.ToList();
            // The article's and its level's base properties come after the group definitions, then
            // the audit fields.
            definitions.AddRange(mapper.GetRelatedMapper(x => x.Article).GetBaseProperties());
            definitions.AddRange(mapper.GetRelatedMapper(x => x.Article.Level).GetBaseProperties());
            definitions.Add(mapper.CreatedByProperty);
            definitions.Add(mapper.CreatedProperty);
            definitions.Add(mapper.UpdatedByProperty);
            definitions.Add(mapper.UpdatedProperty);
            definitions.Add(mapper.MemberInNumberOfSystemsProperty);
            return definitions.Cast<IDisplayablePropertyDefinition>().ToList();
        }

        private DisplayablePropertiesGroupCollection BuildGroupCollection(OccurrencePropertyMapper mapper, bool all)
        {
            // The group order is fixed: general marks, sub-article categories, classification,
            // connections, statuses, dyn-GUI categories, then composite attributes.
            var result = new DisplayablePropertiesGroupCollection();
            var allProperties = mapper.GetAllProperties();

            var generalMarks = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            // Run number and classification number show only when both are set.
            if (!string.IsNullOrEmpty(Item.RunNo) && !string.IsNullOrEmpty(Item.ClassificationNumber))
            {
                // The run number is narrowed to width 60 so that it shares a row with the
                // classification number.
                generalMarks.AddRow(mapper.GetProperty(x => x.RunNo).OverrideWidth(60), mapper.GetProperty(x => x.ClassificationNumber));
            }

            // Quantities are hidden for system components, except when all groups are asked for.
            if (all || type != OccurrenceType.SystemComponent)
            {
                generalMarks.AddRow(mapper.GetProperty(x => x.Quantity), mapper.GetProperty(x => x.ExistingQuantity));
            }

            generalMarks.AddRow(mapper.GetProperty(x => x.Owner));
            generalMarks.AddRow(mapper.GetProperty(x => x.Priority));
            generalMarks.AddRow(GetProductAttribute(mapper));
            generalMarks.AddRow(mapper.GetProperty(x => x.Comment).OverrideControlType(ControlType.Text));
            result.AddGroup(generalMarks);

            var connections = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));
            // Shown as function number and name; the command assigns the room.
            var room = DisplayablePropertyBuilder.GetCommandAttribute(x => x.Room, mapper, Language.GetLang("LANG_ROOM"), Language.GetLang("LANG_OCCURRENCE"),
                cmdFactory.Create<AssignRoomToOccurrenceCommand>(), x => x.FunctionNumberAndName);
            // Taking the room away also drops the room's equipment list type.
            OverrideSetValue(room, (definition, occurrence, value) =>
            {
                // Only clearing the room clears RoomEquipmentType; choosing another room keeps it.
                if (value == null)
                {
                    occurrence.RoomEquipmentType = null;
                }
            });
            connections.AddRow(room);

            // It has no command and is made read-only, so the article cannot be changed from here.
            var article = DisplayablePropertyBuilder.GetCommandAttribute(x => x.Article, mapper, Language.GetLang("LANG_ARTICLE"), Language.GetLang("LANG_OCCURRENCE"), null, x => x.NumberAndName);
            connections.AddRow(article.SetReadOnly(true));

            if (Item.Article != null)
            {
                // The sub-article properties of the categories the article's level offers.
                var levelCategories = articleLevelInheritedPropertiesManager.GetSubArticleCategories(Item.Article).ToList();
                // Starts from every sub-article relation property and removes each cached category
                // that the level does not offer; for example, with three cached categories and one
                // offered, two are removed.
                var subArticleProperties = allProperties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, Article>>().Cast<AttributeDefinition>().ToList();
                foreach (var category in itemCache.Items<SubArticleCategory>().Where(category => !levelCategories.Contains(category)))
                {
                    subArticleProperties.Remove(mapper.GetExtraRelatedPropertyDefinition<Article>(category.Id));
                }

                if (subArticleProperties.Any())
                {
                    // The group takes its title from the category of the first remaining property.
                    var subGroup = new DisplayablePropertiesGroup(subArticleProperties.First().AsDisplayableAttributeDefinition().Category);
                    subArticleProperties.ForEach(subGroup.AddRow);
                    result.AddGroup(subGroup);
                }
            }

            // System membership rows show for system components and components. FirstOrDefault can
            // yield null when a property is missing, and that value is passed to AddRow as it is.
            if (all || type == OccurrenceType.SystemComponent || type == OccurrenceType.Component)
            {
                connections.AddRow(allProperties.FirstOrDefault(x => x.StringId == "system_membership"));
                connections.AddRow(allProperties.FirstOrDefault(x => x.StringId == "is_base_for_systems"));
                connections.AddRow(allProperties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, PrimarySystem>>().Cast<AttributeDefinition>().FirstOrDefault());

                // Classification appears only for system components. There is one command row per
                // classification type, labelled as coding when the type gives numbers.
                if (all || type == OccurrenceType.SystemComponent)
                {
                    var classificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
                    foreach (var classificationType in mapper.Settings.ClassificationTypes)
                    {
                        classificationGroup.AddRow(DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, mapper, classificationType.Name,
                            classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                            cmdFactory.Create<SetSystemClassificationCommand>(x => x.ClassificationType = classificationType), x => x.CodeAndName));
                    }

                    result.AddGroup(classificationGroup);
                }
            }

            // Added after the sub-article and classification groups, so it follows them in the
            // pane.
            result.AddGroup(connections);

            // With no status types configured, no empty status group is shown.
            if (mapper.Settings.StatusTypes.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
                foreach (var statusType in mapper.Settings.StatusTypes)
                {
                    statusGroup.AddRow(mapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id).ExposeAsAttribute);
                }

                result.AddGroup(statusGroup);
            }

            // The article level's view filter decides which dyn-GUI fields show; one row per
            // element, its label first, each field with its own label before or after it.
            var viewFilter = articleLevelInheritedPropertiesManager.GetViewFilter(Item.Article);
            var dynGuiProperties = allProperties.Where(def => def.IsDynGui());
            if (viewFilter != null)
            {
                // Without a view filter, every dyn-GUI property of the occurrence shows.
                dynGuiProperties = dynGuiProperties.Where(viewFilter.IsPropertyIncluded).ToList();
            }

            // Properties without a category are grouped under an empty title.
            foreach (var category in dynGuiProperties.GroupBy(x => x.AsDisplayableAttributeDefinition().Category ?? string.Empty))
            {
                var group = new DisplayablePropertiesGroup(category.Key);
                foreach (var element in category.GroupBy(x => x.GetDynGuiRelationDefinition().Element))
                {
                    var row = new DisplayablePropertiesRow();
                    row.Fields.Add(new LabelProperty(element.Key.Label));
                    foreach (var definition in element)
                    {
                        var field = definition.GetDynGuiRelationDefinition().Field;
                        var proxy = new DynUIAttributeDefinitionProxy(definition, field);
                        // A LabelShow of 1 puts the field's label before the field, and any other
                        // positive value puts it after. Zero, a negative value or an empty label
                        // shows the field alone.
                        if (field.LabelShow > 0 && !string.IsNullOrEmpty(field.Label))
                        {
                            if (field.LabelShow == 1)
                            {
                                row.Fields.Add(new LabelProperty(field.Label));
                                row.Fields.Add(proxy);
                            }
                            else
                            {
                                row.Fields.Add(proxy);
                                row.Fields.Add(new LabelProperty(field.Label));
                            }
                        }
                        else
                        {
                            row.Fields.Add(proxy);
                        }
                    }

                    group.AddRow(row);
                }

                result.AddGroup(group);
            }

            // Composite attributes are added last, after every other group.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties<Occurrence>(mapper, result, itemCache, typeof(Occurrence));
            return result;
        }

        /// <summary>
        /// Built once per provider: the product choice among the occurrence's product alternatives,
        /// with the command that creates a new product for it.
        /// </summary>
        private AttributeDefinition GetProductAttribute(OccurrencePropertyMapper mapper)
        {
            // The command is created together with the attribute on the first call, which is why
            // the attribute is reused afterwards. The options lambda asks the settings for the
            // products of the occurrences it receives.
            return productAttribute = productAttribute ?? DisplayablePropertyBuilder.GetCommandAttributeWithOptions(x => x.Product, mapper,
                Language.GetLang("LANG_PRODUCT"), Language.GetLang("LANG_OCCURRENCE"),
                cmdFactory.Create<OccurrenceNewProductCommand>(x => x.Occurrence = Item),
                p => p.NumberAndName, occurrences => mapper.Settings.GetProductsForOccurrences(occurrences).AsList(), true);
        }

        /// <summary>
        /// System kinds need read rights on systems; without them a system component shows as an
        /// occurrence in its room (or without one).
        /// </summary>
        private void DecideType()
        {
            // Without an article, the product's number and name are used, and without either, an
            // empty string.
            var articleNumber = Item.Article == null ? Item.Product?.NumberAndName ?? string.Empty : Item.Article.Number;
            var roomFunctionNumber = Item.Room != null ? Item.Room.RoomFunctionNumber : string.Empty;
            // A missing value gives null, which fails the "greater than 0" test below.
            var memberInSystems = (int?)Item.GetValue(Mapper.MemberInNumberOfSystemsProperty);

            // The order of the checks decides ties: a system component is never also reported as a
            // component. Without read rights on systems, an occurrence that belongs to 2 systems
            // and has a room shows as OccurrenceInRoom.
            if (user.SystemRights.HasReadPermission() && Item.IsSystemComponent)
            {
                image = iconHelper.GetIcon("SystemComponentIcon");
                title = $"{Language.GetLang("LANG_SYSTEM_COMPONENT")} {Item.ClassificationNumber}";
                type = OccurrenceType.SystemComponent;
            }
            else if (user.SystemRights.HasReadPermission() && memberInSystems > 0)
            {
                image = iconHelper.GetIcon("ComponentIcon");
                title = $"{Language.GetLang("LANG_COMPONENT")} {Item.ClassificationNumber}";
                type = OccurrenceType.Component;
            }
            else if (Item.Room != null)
            {
                image = iconHelper.GetIcon("OccurrenceInRoomIcon");
                // The language text is filled with the article number first and the room function
                // number second.
                title = string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM"), articleNumber, roomFunctionNumber);
                type = OccurrenceType.OccurrenceInRoom;
            }
            else
            {
                image = iconHelper.GetIcon("OccurrenceIcon");
                title = string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM"), articleNumber);
                type = OccurrenceType.Occurrence;
            }
        }
    }
}
