namespace Desktop.Systems.DialogServices
{
    using Desktop.Common.Commands;
    using Desktop.Common.Property;
    using Desktop.Common.Systems.Commands;
    using Domain;
    using Frontend.Controls.WPF.Property;
    using Frontend.WPF.Property;
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Infrastructure.Property.Model;
    using Languages;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Data provider for properties for SystemComponent dialog view model
    /// </summary>
    public class SystemComponentDialogDataProvider : DbParametricItemDisplayablePropertiesProvider<Occurrence>, ISystemComponentDialogDataProvider, IPropertyDialogDataProvider
    {
        #region FIELDS        

        private readonly IOccurrencePropertyMapper occurrencePropertyMapper;
        private readonly IUserPermission user;
        private readonly ICommandFactory commandFactory;
        private readonly IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory;

        private IDisplayablePropertiesGroupCollection groupCollection;
        private Occurrence systemComponent;

        #endregion FIELDS

        #region CTOR

        /// <summary>   Initializes a new instance of the SystemComponentDialogDataProvider class. </summary>
        /// <param name="executer">             SQL executer. </param>
        /// <param name="occurrencePropertyMapper"> Propertymapper for occurrences of this type. </param>
        /// <param name="user">                 User. </param>
        /// <param name="commandFactory">       Factory used to create commands. </param>
        /// <param name="displayablePropertiesProviderFactory">     Factory used to create IDisplayablePropertiesProvider instances. </param>
        /// <param name="itemPropertyMapperFactory">    Factory used to create new mappers. </param>
        public SystemComponentDialogDataProvider(
            ISqlExecuterWithParams executer,
            IOccurrencePropertyMapper occurrencePropertyMapper,
            IUserPermission user,
            ICommandFactory commandFactory,
            IDisplayablePropertiesProviderFactory displayablePropertiesProviderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.occurrencePropertyMapper = occurrencePropertyMapper;
            this.user = user;
            this.commandFactory = commandFactory;
            this.displayablePropertiesProviderFactory = displayablePropertiesProviderFactory;
        }

        #endregion CTOR

        #region PROPERTIES

        /// <summary>   Gets a value indicating whether this object is multi edit. </summary>
        /// <value> true if this object is multi edit, false if not. </value>
        public bool IsMultiEdit => false;

        /// <summary>   Gets the title. </summary>
        /// <value> The title. </value>
        public string Title => Language.GetLang("LANG_NEW_SYSTEM_COMPONENT");

        /// <summary>   Gets a value indicating whether the focus first editable. </summary>
        /// <value> true if focus first editable, false if not. </value>
        public bool FocusFirstEditable => true;

        /// <summary>   Gets the icon. </summary>
        /// <value> The icon. </value>
        public override object Icon => null;

        /// <summary>   Gets label. </summary>
        public override string Label => string.Empty;

        /// <summary>   read only </summary>
        public override bool IsReadOnly => false;

        /// <summary>   Gets the properties group collection. </summary>
        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection => this.groupCollection ?? (this.groupCollection = BuildGroups());

        #endregion PROPERTIES

        #region METHODS

        /// <summary>   Gets displayable properties providers. </summary>
        /// <returns>   The displayable properties providers. </returns>
        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            // LoadItem must run first, otherwise this throws. The same rule applies to
            // GetEntitiesForDisplay.
            this.systemComponent.ThrowIfNull(nameof(this.systemComponent));
            return new List<IDisplayablePropertiesProvider> { this.displayablePropertiesProviderFactory.GetFor(this.systemComponent) };
        }

        /// <summary>   Gets entities for display. </summary>
        /// <returns>   The entities for display. </returns>
        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            this.systemComponent.ThrowIfNull(nameof(this.systemComponent));
            return new DbParametricItem[] { this.systemComponent };
        }

        /// <summary>   Ensures all data is loaded. </summary>
        public void EnsureAllDataIsLoaded()
        {
            //No action required, item is loaded in method below
        }

        /// <summary>   Loads an item. </summary>
        /// <param name="systemComponent">  The system component. </param>
        public void LoadItem(Occurrence systemComponent)
        {
            // The groups are built lazily on first access and cached. Loading another item
            // afterwards does not rebuild them.
            systemComponent.ThrowIfNull(nameof(systemComponent));
            this.systemComponent = systemComponent;
        }

        #region HELPERS

        /// <summary>   Build groups. </summary>
        /// <returns>   An IDisplayablePropertiesGroupCollection. </returns>
        private IDisplayablePropertiesGroupCollection BuildGroups()
        {
            var groupCollection = new DisplayablePropertiesGroupCollection();
            var all = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            // The create dialog looks up the run number and responsibility rows by their
            // definition ids, so both rows have to stay in this group.
            all.AddRow(this.occurrencePropertyMapper.GetProperty(x => x.RunNo));
            all.AddRow(this.occurrencePropertyMapper.GetProperty(x => x.Name));
            all.AddRow(this.CreateResponsibilityDefinition());
            groupCollection.AddGroup(all);

            // The classification group is always added, even when the settings define no
            // classification types.
            groupCollection.AddGroup(CreateClassificationGroup());

            foreach (var statusGroup in this.GetStatusGroups())
            {
                groupCollection.AddGroup(statusGroup);
            }
            return groupCollection;
        }

        /// <summary>   Creates classification group including classification property definitions. </summary>
        /// <returns>   The new classification group. </returns>
        private DisplayablePropertiesGroup CreateClassificationGroup()
        {
            //Add all classification types and eventual coding property to a new group
            var systemClassificationGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_CLASSIFICATION"));
            var classificationTypes = this.occurrencePropertyMapper.Settings.ClassificationTypes;
            foreach (var classificationType in classificationTypes)
            {
                // Each row gets its own command, and that command captures its classification
                // type. Number-giving types are labelled as coding, all others as classification.
                var property = this.DisplayablePropertyBuilder.GetCommandAttribute<ClassificationEntry>(classificationType, this.occurrencePropertyMapper, classificationType.Name, classificationType.IsNumberGiving ? Language.GetLang("LANG_CODING") : Language.GetLang("LANG_CLASSIFICATION"), this.commandFactory.Create<SetSystemClassificationCommand>(x => x.ClassificationType = classificationType), classification => classification.CodeAndName);
                systemClassificationGroup.AddRow(property);
            }

            return systemClassificationGroup;
        }

        /// <summary>   Creates responsibility definition to show it before classification. </summary>
        /// <returns>   The new responsibility definition. </returns>
        private AttributeDefinition CreateResponsibilityDefinition()
        {
            var responsibilityDefinition = this.occurrencePropertyMapper.GetProperty(x => x.Responsibility);
            // The shared responsibility definition is relabelled here and given its own tooltip
            // for this dialog.
            responsibilityDefinition.OverrideHelpTextConstant("LANG_OCCURRENCE_RESPONSIBILITY_TOOLTIP");
            responsibilityDefinition.OverrideLabelConstant("LANG_RESPONSIBILITY");
            // An empty responsibility is selectable, which matches the null the create dialog sets
            // when no article is chosen.
            responsibilityDefinition.OverrideIncludeEmptyValueChoice(true);
            return responsibilityDefinition;
        }

        /// <summary>   Gets status groups. </summary>
        /// <returns>   An enumerator that allows foreach to be used to process the status groups in this collection. </returns>
        private IEnumerable<DisplayablePropertiesGroup> GetStatusGroups()
        {
            var groups = new List<DisplayablePropertiesGroup>();
            var statusTypes = this.occurrencePropertyMapper.Settings.StatusTypes;
            // When no status types are configured, no status group is returned.
            if (statusTypes.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));
                foreach (var statusType in statusTypes)
                {
                    var mapper = (IRuntimeItemPropertyMapper)this.occurrencePropertyMapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id);
                    var attr = mapper.ExposeAsAttribute;
                    // Only administrators get the empty choice, so other users cannot clear a
                    // status.
                    attr.OverrideIncludeEmptyValueChoice(this.user.IsAdmin);
                    // Status writes are routed through OnUpdateClassificationStatus, so they are
                    // checked against the allowed options before being stored.
                    this.OverrideSetValue(attr, (def, occurrence, value) => OnUpdateClassificationStatus(occurrence, def, value));
                    statusGroup.AddRow(attr);
                }

                groups.Add(statusGroup);
            }

            return groups;
        }

        /// <summary>   Updates classification status. </summary>
        /// <param name="occurrence">   The occurrence. </param>
        /// <param name="def">  The definition. </param>
        /// <param name="value">    The value. </param>
        private void OnUpdateClassificationStatus(Occurrence occurrence, AttributeDefinition def, object value)
        {
            var relationDef = def as DbRelationOptionsAttributeDefinition<Occurrence, ClassificationEntry>;
            if (def != null)
            {
                if (!ValidateClassificationValue(relationDef, value))
                    return;
            }

            // A value that fails validation returns early and is never written.
            occurrence.SetValue(def, value);

            var refreshOptions = def as IRefreshValueOptions;
            // The options are recomputed after the write because they can depend on the value just
            // set.
            if (refreshOptions != null)
                refreshOptions.RefreshValueOptions(new[] { occurrence });
        }

        /// <summary>   Validates the classification value determined by the DbRelationOptionsAttributeDefinition. </summary>
        /// <param name="def">     The definition. </param>
        /// <param name="value">   The value to validate. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Occurrence, ClassificationEntry> def, object value)
        {
            //Accessing relational options and checking if value is contained is expensive so we do a lazy-evaluation first.
            if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
                return true;

            if (!def.Options.Contains(value))
                return false;
            return true;
        }

        #endregion HELPERS
        #endregion METHODS
    }
}
