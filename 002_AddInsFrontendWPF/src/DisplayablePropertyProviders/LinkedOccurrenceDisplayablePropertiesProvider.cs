/*
 * Builds the property-panel content for one Occurrence: it classifies the item as a system
 * component, component, occurrence in a room or plain occurrence, and that classification picks
 * the icon, the label and which groups and rows are shown. DoBuildDisplayableProperties runs
 * DecideType and then BuildGroupCollection. BuildGroupCollection also stores the definitions that
 * IsPropertyReadOnly compares against: the open-article button, the responsibility checkbox and
 * dropdown, and the quantity proxies. Read-only answers therefore depend on a build having run.
 * GetDisplayablePropertyDefinitions reuses the same builder with every type-dependent section
 * forced on, and adds article, level and audit properties.
 */
using Desktop.Common.Commands;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.Managers;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.Systems.Commands;
using Domain;
using Domain.Services;
using Domain.Services.Products;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Icons;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Integration.Concepts;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using ControlType = Infrastructure.Property.Model.ControlType;
using IAttributeDefinition = Infrastructure.ORM.IAttributeDefinition;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    // ReSharper disable once InconsistentNaming
    public abstract class LinkedOccurrenceDisplayablePropertiesProvider : LinkedItemDisplayablePropertiesProviderBase<Occurrence>
    {
        /// <summary>
        /// Several methods cast this to OccurrencePropertyMapper, so a mapper of any other type
        /// fails there: with InvalidCastException in direct casts, or ArgumentException in
        /// BuildGroupCollection.
        /// </summary>
        private readonly IItemPropertyMapper<Occurrence> propertyMapper;
        /// <summary>
        /// Result of DecideType. SystemComponent and Component add the system relation rows, only
        /// SystemComponent adds the classification group, and SystemComponent alone hides the
        /// quantity rows in a normal build.
        /// </summary>
        private enum OccurrenceType
        {
            OccurrenceInRoom,
            SystemComponent,
            Component,
            Occurrence
        }

        private readonly IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager;
        private readonly IItemCache itemCache;
        private readonly IUserPermission user;
        private readonly ICommandFactory cmdFactory;
        private readonly IShowArticlePropertyDialog showArticlePropertyDialog;
        private readonly OccurrencePermissionService permissionService;
        private readonly IIconHelper iconHelper;
        private readonly IOccurrenceDisplayablePropertyMapperSettings settings;
        private readonly IProductService productService;
        /// <summary>
        /// image, title and type are rewritten by DecideType on every Icon or Label read and on
        /// every build.
        /// </summary>
        private ImageSource image;
        /// <summary>
        /// Created on the first GetProductAttribute call and reused by every later build of this
        /// provider.
        /// </summary>
        private AttributeDefinition productAttribute;
        private string title;
        private OccurrenceType type;
        /// <summary>
        /// The next three fields are assigned in BuildGroupCollection and stay null until the first
        /// build, so IsPropertyReadOnly matches none of them before that.
        /// </summary>
        private AttributeDefinition responsibilityDropdownAttribute;
        private CustomGetSetAttributeDefinition<Occurrence> responsibilityCheckboxAttribute;
        private AttributeDefinition editItemCommand;
        /// <summary>
        /// Set per build; when it is false, both proxy fields are nulled, so the first check in
        /// IsPropertyReadOnly cannot match stale proxies.
        /// </summary>
        private bool showReadOnlyQuantityProperties;
        private IDisplayablePropertyDefinition quantityPropertyProxy;
        private IDisplayablePropertyDefinition existingQuantityPropertyProxy;

        protected LinkedOccurrenceDisplayablePropertiesProvider(
            IItemPropertyMapper<Occurrence> propertyMapper,
            IDbItemBuilder<Occurrence> itemBuilder,
            IArticleLevelInheritedPropertiesManager articleLevelInheritedPropertiesManager,
            IItemCache itemCache,
            IUserPermission user,
            ICommandFactory cmdFactory,
            IShowArticlePropertyDialog showArticlePropertyDialog,
            OccurrencePermissionService permissionService,
            IIconHelper iconHelper,
            IOccurrenceDisplayablePropertyMapperSettings settings,
            ISyncDirectionIconFactory syncDirectionIconFactory,
            IProductService productService,
            ILinkedItemAttributeConfigurationProvider configProvider)
            : base(itemBuilder, syncDirectionIconFactory, configProvider)
        {
            this.propertyMapper = propertyMapper;
            this.articleLevelInheritedPropertiesManager = articleLevelInheritedPropertiesManager;
            this.itemCache = itemCache;
            this.user = user;
            this.cmdFactory = cmdFactory;
            this.showArticlePropertyDialog = showArticlePropertyDialog;
            this.permissionService = permissionService;
            this.iconHelper = iconHelper;
            this.settings = settings;
            this.productService = productService;
        }

        /// <summary>
        /// Recomputes the type on each read, so the icon follows the item's current system
        /// membership and room.
        /// </summary>
        public override object Icon
        {
            get
            {
                DecideType();
                return image;
            }
        }

        public override bool IsReadOnly => Item.IsReadOnly(user);

        public override string Label
        {
            get
            {
                DecideType();
                return title;
            }
        }

        /// <summary>
        /// Refuses to save, returning false, when related data is locked and cannot be unlocked.
        /// After a save attempt, the dropdown options are refreshed against the saved item.
        /// </summary>
        public override bool Save()
        {
            if (Item.IsRelatedDataReadOnly && !IsUnlockable)
            {
                return false;
            }

            var success = base.Save();
            RefreshResponsibilityOptions(Item);
            return success;
        }

        /// <summary>
        /// The checks run in a fixed order: quantity proxies, responsibility dropdown,
        /// responsibility checkbox and the open-article button. Only definitions matching none of
        /// them reach the permission service.
        /// </summary>
        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // While the quantity proxies are shown, they report read-only here.
            // Every other property goes through the rights and lock checks below.
            if (showReadOnlyQuantityProperties && (definition.Equals(quantityPropertyProxy) || definition.Equals(existingQuantityPropertyProxy)))
            {
                return true;
            }

            // The dropdown is read-only when there is no item or its related data is locked. Being
            // unlockable overrides both cases.
            if (definition.Equals(responsibilityDropdownAttribute))
            {
                return (Item == null || Item.IsRelatedDataReadOnly) && !IsUnlockable;
            }

            if (definition.Equals(responsibilityCheckboxAttribute))
            {
                // When unlockable, the checkbox is editable if the occurrence has its own
                // responsibility and the user may write the article's responsibility. Otherwise it
                // is read-only when a responsibility is already set or the user has no writable
                // responsibilities. Example: Responsibility null and two writable entries gives
                // false, so the checkbox is editable.
                if (IsUnlockable)
                {
                    if (Item?.Responsibility != null && UserHasAccssToArticleResponsibility())
                    {
                        return false;
                    }

                    return Item?.Responsibility != null || !settings.WritableResponsibilitiesForCurrentUser.Any();
                }

                // Without the unlock option, only locked related data makes the checkbox
                // read-only.
                return Item != null && Item.IsRelatedDataReadOnly;
            }

            // The open-article button stays clickable even on read-only items, because it only
            // opens a dialog.
            if (definition.Equals(editItemCommand))
            {
                return false;
            }

            return permissionService.IsPropertyReadOnly(Item, definition, user);
        }

        /// <summary>
        /// Passing all=true includes the quantity rows, system rows and classification group
        /// whatever the type. AddUnique keeps the responsibility code from appearing twice if the
        /// article mapper already lists it.
        /// </summary>
        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            var mapper = (OccurrencePropertyMapper)propertyMapper;

            var props = BuildGroupCollection(propertyMapper, true).Definitions.ToList();
            props.AddRange(mapper.GetRelatedMapper(x => x.Article).GetBaseProperties());
            props.AddRange(mapper.GetRelatedMapper(x => x.Article.Level).GetBaseProperties());
            props.AddUnique(mapper.GetProperty(x => x.Article.Responsibility.Code));
            props.Add(mapper.CreatedByProperty);
            props.Add(mapper.CreatedProperty);
            props.Add(mapper.UpdatedByProperty);
            props.Add(mapper.UpdatedProperty);
            props.Add(mapper.MemberInNumberOfSystemsProperty);

            return props.Cast<IDisplayablePropertyDefinition>().ToList();
        }

        protected override IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties()
        {
            // DecideType must run first, because BuildGroupCollection reads type to choose
            // sections.
            DecideType();
            return BuildGroupCollection(propertyMapper, false);
        }

        /// <summary>
        /// Hook for subclasses. Returning true drops a dynamic-GUI field from its row in
        /// BuildDynGuiRow, but the row keeps its element label.
        /// </summary>
        protected virtual bool ShouldHideInPropertyPanel(AttributeDefinition attributeDefinition) => false;

        /// <summary>
        /// When all is true, every type-dependent section is included. Each call reassigns
        /// editItemCommand, the responsibility attributes and the quantity proxies, so the latest
        /// build decides what IsPropertyReadOnly recognizes.
        /// </summary>
        private DisplayablePropertiesGroupCollection BuildGroupCollection(IItemPropertyMapper<Occurrence> baseMapper, bool all)
        {
            var mapper = baseMapper as OccurrencePropertyMapper;
            if (mapper == null)
            {
                throw new ArgumentException(nameof(baseMapper));
            }
            var result = new DisplayablePropertiesGroupCollection();

            var allProperties = mapper.GetAllProperties();

            // Top group
            var basicGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_ARTICLE"));
            // The delegate reads Item and ExternalItem when the button is clicked, not when it is
            // built.
            this.editItemCommand = DisplayablePropertyBuilder.GetCommandAttribute(x => x.Article, mapper, Language.GetLang("LANG_ARTICLE"), Language.GetLang("LANG_OCCURRENCE"), new DelegateCommand(guiElement =>
            {
                showArticlePropertyDialog.Show(Item.Article, ExternalItem);
            }), x => x.NumberAndName);
            editItemCommand.OverrideControlType(ControlType.Button);
            editItemCommand.OverrideButtonLabel(Language.GetLang("LANG_OPEN_ARTICLE"));
            basicGroup.AddRow(editItemCommand);

            basicGroup.AddRow(mapper.GetRelatedMapper(x => x.Article).GetProperty(x => x.BimId));
            result.AddGroup(basicGroup);


            // General marks group
            var generalMarksGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            // Both numbers must be non-empty. If either is empty, neither is shown, since they
            // share one row.
            if (!string.IsNullOrEmpty(Item.RunNo) && !string.IsNullOrEmpty(Item.ClassificationNumber))
            {
                generalMarksGroup.AddRow(mapper.GetProperty(x => x.RunNo).OverrideWidth(60), mapper.GetProperty(x => x.ClassificationNumber));
            }

            // Example: a SystemComponent in a normal build gives false, so both proxies are
            // cleared. In an all-properties build they are always shown.
            showReadOnlyQuantityProperties = all || !(type == OccurrenceType.SystemComponent);
            if (showReadOnlyQuantityProperties)
            {
                quantityPropertyProxy = mapper.GetProperty(x => x.Quantity).SetReadOnly(true);
                existingQuantityPropertyProxy = mapper.GetProperty(x => x.ExistingQuantity).SetReadOnly(true);
                generalMarksGroup.AddRow(quantityPropertyProxy, existingQuantityPropertyProxy);
            }
            else
            {
                quantityPropertyProxy = null;
                existingQuantityPropertyProxy = null;
            }

            generalMarksGroup.AddRow(mapper.GetProperty(x => x.Owner));
            generalMarksGroup.AddRow(mapper.GetProperty(x => x.Priority));
            generalMarksGroup.AddRow(GetProductAttribute(mapper));
            generalMarksGroup.AddRow(mapper.GetProperty(x => x.Comment).OverrideLabelConstant("LANG_COMMENT").OverrideControlType(ControlType.MultiLineText));
            result.AddGroup(generalMarksGroup);

            // Relations group
            var relationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CONNECTIONS"));

            this.responsibilityDropdownAttribute = mapper.GetProperty(x => x.Responsibility);

            // The checkbox has no stored column. Its value is derived only from whether the
            // occurrence has its own Responsibility.
            this.responsibilityCheckboxAttribute = new CustomGetSetAttributeDefinition<Occurrence>(Language.Get("LANG_RESPONSIBILITY"), Language.Get("LANG_CONNECTIONS"), "has_unique_responsibility", new AttributeType(AttributeDataType.Logic));
            OverrideGetValue(this.responsibilityCheckboxAttribute, (definition, occurrence) => occurrence.Responsibility != null);
            // Checking the box copies the article's responsibility, and only when none is set yet,
            // so an existing own value is kept. Unchecking clears the override.
            OverrideSetValue(this.responsibilityCheckboxAttribute, (definition, occurrence, value) =>
            {
                if ((bool)value)
                {
                    if (occurrence.Responsibility == null)
                    {
                        occurrence.Responsibility = occurrence.Article?.Responsibility;
                    }
                }
                else
                {
                    occurrence.Responsibility = null;
                }
            });

            // With no own responsibility, the dropdown displays the article's as a fallback.
            // Writing it always sets the occurrence's own value.
            OverrideGetValue(this.responsibilityDropdownAttribute, (definition, occurrence) => occurrence.Responsibility ?? occurrence.Article?.Responsibility);
            OverrideSetValue(this.responsibilityDropdownAttribute, (definition, occurrence, value) =>
            {
                occurrence.Responsibility = (Responsibility)value;
            });
            responsibilityCheckboxAttribute.OverrideHelpTextConstant("LANG_OCCURRENCE_RESPONSIBILITY_TOOLTIP");
            // Ties the dropdown's enabled state to the checkbox through its string id.
            responsibilityDropdownAttribute.OverrideEnabledDisabledById(responsibilityCheckboxAttribute.StringId);

            relationGroup.AddRow(responsibilityCheckboxAttribute, responsibilityDropdownAttribute);

            // Starts from every Article relation-option property and removes those whose
            // sub-article category is not returned for the item's article. The remaining
            // properties form one group, titled by the first one's category. The section is
            // skipped when the occurrence has no article.
            var subArticleCategories = this.itemCache.Items<SubArticleCategory>();
            if (Item.Article != null)
            {
                var articleSubArticleCategories = this.articleLevelInheritedPropertiesManager.GetSubArticleCategories(Item.Article).ToList();
                var subArticleProperties = allProperties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, Article>>().Cast<AttributeDefinition>().ToList();
                foreach (var subArticleCategory in subArticleCategories)
                {
                    var subArticleProperty = mapper.GetExtraRelatedPropertyDefinition<Article>(subArticleCategory.Id);
                    if (!articleSubArticleCategories.Contains(subArticleCategory))
                    {
                        subArticleProperties.Remove(subArticleProperty);
                    }
                }
                if (subArticleProperties.Any())
                {
                    var subGroup = new DisplayablePropertiesGroup(subArticleProperties.First().AsDisplayableAttributeDefinition().Category);
                    subArticleProperties.ForEach(subGroup.AddRow);
                    result.AddGroup(subGroup);
                }
            }


            // Components and system components get system membership rows. Only system components,
            // or an all-properties build, also get one classification command per configured
            // classification type. That group is added ahead of the relations group.
            if (all || type == OccurrenceType.SystemComponent || type == OccurrenceType.Component)
            {
                relationGroup.AddRow(allProperties.FirstOrDefault(x => x.StringId == "system_membership"));
                relationGroup.AddRow(allProperties.FirstOrDefault(x => x.StringId == "is_base_for_systems"));
                relationGroup.AddRow(allProperties.OfType<DbRelationOptionsAttributeDefinition<Occurrence, PrimarySystem>>().Cast<AttributeDefinition>().FirstOrDefault());
                if (all || type == OccurrenceType.SystemComponent)
                {
                    var classificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));

                    foreach (var classificationType in mapper.Settings.ClassificationTypes)
                    {
                        classificationGroup.AddRow(DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, mapper,
                            classificationType.Name,
                            classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"),
                            cmdFactory.Create<SetSystemClassificationCommand>(x => { x.ClassificationType = classificationType; }), x => x.CodeAndName));
                    }

                    result.AddGroup(classificationGroup);
                }

                result.AddGroup(relationGroup);
            }
            else
            {
                result.AddGroup(relationGroup);
            }

            //Status
            var statuses = mapper.Settings.StatusTypes;
            // One status row per configured status type. The empty choice is offered only to
            // admins, and every write goes through OnUpdateClassificationStatus so invalid choices
            // are ignored.
            if (statuses.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
                foreach (var statusType in statuses)
                {
                    var classificationStatusAttribute = mapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id).ExposeAsAttribute;
                    classificationStatusAttribute.OverrideIncludeEmptyValueChoice(user.IsAdmin);
                    OverrideSetValue(classificationStatusAttribute, (def, occurrence, value) => OnUpdateClassificationStatus(occurrence, def, value));
                    statusGroup.AddRow(classificationStatusAttribute);
                }

                result.AddGroup(statusGroup);
            }

            // Dynamic-GUI properties are filtered by the article's inherited view filter when one
            // exists. They are then grouped by category, with null and empty categories merged
            // under an empty key, and then by element, giving one row per element.
            var inheritedPropertiesViewFilter = articleLevelInheritedPropertiesManager.GetViewFilter(Item.Article);
            var dynGuiPropertyDefinitions = allProperties.Where(def => def.IsDynGui());
            if (inheritedPropertiesViewFilter != null)
            {
                dynGuiPropertyDefinitions = dynGuiPropertyDefinitions.Where(inheritedPropertiesViewFilter.IsPropertyIncluded).ToList();
            }
            var dynGuiPropertyDefinitionGroupings = from x in dynGuiPropertyDefinitions
                                                    group x by string.IsNullOrEmpty(x.AsDisplayableAttributeDefinition().Category) ? string.Empty : x.AsDisplayableAttributeDefinition().Category;

            foreach (var grouping in dynGuiPropertyDefinitionGroupings)
            {
                var categoryGroup = new DisplayablePropertiesGroup(grouping.Key);

                var elementGroups = from g in grouping
                    group g by g.GetDynGuiRelationDefinition().Element;
                foreach (var elementGrouping in elementGroups)
                {
                    var fieldGroup = BuildDynGuiRow(elementGrouping);
                    categoryGroup.AddRow(fieldGroup);
                }

                result.AddGroup(categoryGroup);
            }

            // Composite attributes are appended after all other groups.
            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties<Occurrence>(mapper, result, itemCache, typeof(Occurrence));
            return result;
        }


        /// <summary>
        /// Matches by Code, so null codes match. Example: if the article has no responsibility and
        /// a writable entry has a null Code, the result is true.
        /// </summary>
        private bool UserHasAccssToArticleResponsibility()
        {
            return settings.WritableResponsibilitiesForCurrentUser.Any(
                i => i?.Code == Item?.Article?.Responsibility?.Code);
        }

        private void RefreshResponsibilityOptions(Occurrence occurrence)
        {
            // Does nothing before the first build, when the dropdown is still null, or when the
            // dropdown cannot refresh its options.
            if(!(responsibilityDropdownAttribute is IRefreshValueOptions attribute))
            {
                return;
            }

            attribute.RefreshValueOptions(new[] { occurrence });
        }

        /// <summary>
        /// An invalid value is dropped without any change or message. A valid value is written and
        /// the attribute's options are refreshed for this occurrence.
        /// </summary>
        private void OnUpdateClassificationStatus(Occurrence occurrence, AttributeDefinition def, object value)
        {
            // Note that value can be null here, since def.IncludeEmptyValueChoice can be true and that the selected value is empty
            var dbDef = def as DbRelationOptionsAttributeDefinition<Occurrence, ClassificationEntry>;
            if (def != null && !ValidateClassificationValue(dbDef, value))
            {
                return;
            }

            occurrence.SetValue(def, value);

            // Refresh value options if needed
            if (!(def is IRefreshValueOptions attribute))
            {
                return;
            }

            attribute.RefreshValueOptions(new[] { occurrence });
        }

        /// <summary>
        /// Accepts null only when the empty choice is enabled. Any other value must be one of the
        /// definition's current options.
        /// </summary>
        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Occurrence, ClassificationEntry> def, object value)
        {
            // Empty value choice OR
            if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
            {
                return true;
            }

            if (!def.Options.Contains(value))
            {
                // Classification definition is not a member of value's classification type
                return false;
            }

            return true;
        }

        /// <summary>
        /// The row starts with the element's label. A field label is placed only when LabelShow is
        /// positive and the text is non-empty: 1 puts it before the field, and any other positive
        /// value puts it after.
        /// </summary>
        private DisplayablePropertiesRow BuildDynGuiRow(IGrouping<IElementDefinition, AttributeDefinition> elementGrouping)
        {
            var fieldGroup = new DisplayablePropertiesRow();

            var elementLabelProperty = new LabelProperty(elementGrouping.Key.Label);
            fieldGroup.Fields.Add(elementLabelProperty);

            foreach (var g in elementGrouping.ToList())
            {
                if (ShouldHideInPropertyPanel(g))
                {
                    continue;
                }

                var field = g.GetDynGuiRelationDefinition().Field;
                var definitionProxy = new DynUIAttributeDefinitionProxy(g, field);
                if (field.LabelShow > 0 && !string.IsNullOrEmpty(field.Label))
                {
                    var labelProperty = new LabelProperty(field.Label);
                    if (field.LabelShow == 1)
                    {
                        fieldGroup.Fields.Add(labelProperty);
                        fieldGroup.Fields.Add(definitionProxy);
                    }
                    else
                    {
                        fieldGroup.Fields.Add(definitionProxy);
                        fieldGroup.Fields.Add(labelProperty);
                    }
                }
                else
                {
                    fieldGroup.Fields.Add(definitionProxy);
                }
            }

            return fieldGroup;
        }

        /// <summary>
        /// The new-product command captures Item when it is first created, and the cached attribute
        /// is returned on later builds.
        /// </summary>
        private AttributeDefinition GetProductAttribute(OccurrencePropertyMapper mapper)
        {
            return productAttribute = productAttribute ?? DisplayablePropertyBuilder.GetCommandAttributeWithOptions(x => x.Product,
                mapper,
                Language.GetLang("LANG_PRODUCT"),
                Language.GetLang("LANG_OCCURRENCE"),
                cmdFactory.Create<OccurrenceNewProductCommand>(x => x.Occurrence = Item),
                p => p.NumberAndName,
                occs => productService.GetProductAlternativesFor(occs).AsList(),
                true);
        }

        /// <summary>
        /// The cases are tested in priority order: system component, then component, then room,
        /// then plain occurrence. The article number falls back to the product's NumberAndName,
        /// then to an empty string.
        /// </summary>
        private void DecideType()
        {
            var mapper = (OccurrencePropertyMapper)propertyMapper;
            var articleNumber = Item.Article == null ? Item.Product?.NumberAndName ?? string.Empty : Item.Article.Number;
            var roomFunctionNumber = Item.Room != null ? Item.Room.RoomFunctionNumber : string.Empty;

            // Both system branches need system read rights. Without them, a system component is
            // shown by its room or as a plain occurrence.
            if (user.SystemRights.HasReadPermission() && Item.IsSystemComponent)
            {
                image = iconHelper.GetIcon("SystemComponentIcon");
                title = $"{Language.GetLang("LANG_SYSTEM_COMPONENT")} {Item.ClassificationNumber}";
                type = OccurrenceType.SystemComponent;
            }
            else if (user.SystemRights.HasReadPermission() && IsMemberInAnySystems(mapper))
            {
                image = iconHelper.GetIcon("ComponentIcon");
                title = $"{Language.GetLang("LANG_COMPONENT")} {Item.ClassificationNumber}";
                type = OccurrenceType.Component;
            }
            else if (Item.Room != null)
            {
                image = iconHelper.GetIcon("OccurrenceInRoomIcon");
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

        /// <summary>
        /// A null or zero count means no membership. Example: a stored value of 2 gives true.
        /// </summary>
        private bool IsMemberInAnySystems(OccurrencePropertyMapper mapper)
        {
            var val = (int?)Item.GetValue(mapper.MemberInNumberOfSystemsProperty);
            return val.HasValue && val > 0;
        }
    }
}
