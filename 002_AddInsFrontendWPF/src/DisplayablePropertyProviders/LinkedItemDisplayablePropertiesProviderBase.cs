/*
 * Lazily builds the grouped property rows for a linked item, then marks each row whose fields map
 * to a configured attribute with a sync-direction icon. Load drops the cached build, fetches the
 * attribute configuration for the item into Config, then calls the subclass hook OnLoad. The build
 * runs on the first read of GetDisplayablePropertyDefinitions or
 * GetDisplayablePropertiesGroupCollection after a reset: DoBuildDisplayableProperties produces the
 * rows and MarkLinkedItems decorates them. Config is shared state read by the marking pass,
 * TryFindMatchingMappedItem and GetAttributeDefinitions, so Load must run first for mapped
 * results. The base Save returns true, and SaveMultiple throws NotSupportedException.
 */
namespace AddIns.Frontend.WPF.DisplayablePropertyProviders {
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using Desktop.Common.Property;
    using global::Frontend.Controls.WPF.Property;
    using global::Frontend.WPF.Property;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Property.Model;
    using Integration.Concepts;
    using Integration.Concepts.Model;

    /// <summary>
    /// Base properties provider for <see cref="ILinkedItem{TExternal,TGaltenix}"/>
    /// </summary>
    public abstract class LinkedItemDisplayablePropertiesProviderBase : IDisplayablePropertiesProvider {
        
        private readonly ILinkedItemAttributeConfigurationProvider configProvider;
        private readonly ISyncDirectionIconFactory syncDirectionIconFactory;

        /// <summary>
        /// Holds the deferred build. ResetProperties replaces it, so the next read rebuilds against
        /// the Config current at that moment.
        /// </summary>
        private System.Lazy<IDisplayablePropertiesGroupCollection> propLoader;

        /// <inheritdoc />
        public abstract object Icon { get; }

        /// <inheritdoc />
        public abstract string Label { get; }

        /// <inheritdoc />
        public abstract string SubTitle { get; }

        /// <inheritdoc />
        public abstract bool IsReadOnly { get; }

        /// <inheritdoc />
        public abstract bool IsNew { get; }

        /// <inheritdoc />
        public abstract object GetValue(IDisplayablePropertyDefinition property);

        /// <inheritdoc />
        public abstract void SetValue(IDisplayablePropertyDefinition property, object value);

        /// <inheritdoc />
        public IList<IPropertyAction> PropertyActions { get; } = new List<IPropertyAction>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configProvider">Config provider</param>
        /// <param name="syncDirectionIconFactory">Factory to create sync direction icons</param>
        protected LinkedItemDisplayablePropertiesProviderBase(ILinkedItemAttributeConfigurationProvider configProvider, ISyncDirectionIconFactory syncDirectionIconFactory) {
            this.configProvider = configProvider;
            this.syncDirectionIconFactory = syncDirectionIconFactory;

            // The lazy build is armed before any Load. If it is read before Load, Config is still
            // null and MarkLinkedItems returns an empty collection.
            ResetProperties();
        }

        /// <inheritdoc />
        public bool IsUnlockable => false;

        /// <inheritdoc />
        public IAttributeConfiguration Config { get; private set; }

        /// <inheritdoc />
        public void Load(object forItem) {
            // Resetting first keeps a collection built for a previously loaded item from being
            // served for this one.
            ResetProperties();
            // Config is assigned before OnLoad, so the subclass hook already sees the
            // configuration for this item.
            Config = configProvider.GetAttributeConfigurationForItem(forItem as ILinkedItem<IExternalItem, IParametricItem>);
            OnLoad(forItem);
        }

        /// <inheritdoc />
        public virtual bool Save() {
            return true;
        }

        /// <inheritdoc />
        public bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers) {
            throw new System.NotSupportedException("Multi save not supported yet");
        }

        /// <inheritdoc />
        public virtual IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions() {
            // Reading Value triggers the build on the first call after a reset; later calls reuse
            // the same built collection.
            return propLoader.Value.Definitions.CopyList();
        }

        /// <inheritdoc />
        public virtual IEnumerable<IAttributeDefinition> GetAttributeDefinitions() {
            // Collects the attribute definitions behind the displayed attribute fields, adds every
            // database attribute derived from the configuration, and merges the two sets keyed on
            // StringId.
            var baseDefs = GetDisplayablePropertyDefinitions()
                .OfType<IDisplayableAttributeDefinition>()
                .Select(def => def.Definition);

            // Without a loaded configuration, only the displayed definitions contribute.
            var linkedItemDefs = Config == null
                ? Enumerable.Empty<IAttributeDefinition>()
                : Config.AllGaltenixDbAttributes.SelectMany(x => x.ToDbAttributes());

            return baseDefs.UnionWith(linkedItemDefs, x => x.StringId).AsList();
        }

        /// <inheritdoc />
        public IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection() {
            return propLoader.Value;
        }

        /// <inheritdoc />
        public virtual bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition) {
            return definition.IsReadOnly;
        }

        /// <inheritdoc />
        public virtual bool ValidateChangesBeforeSave(IEnumerable<IProperty> properties) {
            return true;
        }

        /// <inheritdoc />
        public virtual void PerformPostSaveActions(IEnumerable<IProperty> properties, bool itemIsNew = false) {
            /* NOOP */
        }

        /// <summary>
        /// Loads the item
        /// </summary>
        /// <param name="item">Item</param>
        protected abstract void OnLoad(object item);

        /// <summary>
        /// Builds the properties based off the provided <see cref="ILinkedItem{TExternal,TGaltenix}"/>
        /// </summary>
        /// <returns></returns>
        protected abstract IDisplayablePropertiesGroupCollection DoBuildDisplayableProperties();

        /// <summary>
        /// Tries to find a mached mapped item
        /// </summary>
        /// <param name="displayProperty">Diplayable property</param>
        /// <param name="configElement">found config element</param>
        /// <returns>True if found, otherwise false</returns>
        protected bool TryFindMatchingMappedItem(IDisplayablePropertyDefinition displayProperty, out IAttributeConfigurationElement configElement) {
            // A null or empty Id returns false without touching Config. Otherwise Config.Elements
            // is read directly, so this requires Load to have set Config.
            if (!string.IsNullOrEmpty(displayProperty.Id)) {

                configElement = Config.Elements
                    .IgnoreNulls()
                    .Where(e => {
                        // An attribute-backed property matches an element whose Galtenix
                        // definition has the same StringId. If that check fails, or the property
                        // is not attribute-backed, the element's GaltenixAttributeId is compared
                        // with the property Id.
                        if (displayProperty is IDisplayableAttributeDefinition) {
                            if (e?.GaltenixAttributeDefinition?.StringId == ((IDisplayableAttributeDefinition) displayProperty).Definition?.StringId)
                            {
                                return true;
                            }
                        }
                        
                        return e?.GaltenixAttributeId == displayProperty.Id;
                    })
                    .FirstOrDefault();

                // When several elements match, the first one in Config.Elements wins.
                return configElement != null;
            }

            configElement = null;
            return false;
        }

        /// <summary>
        /// Marks linked properties
        /// </summary>
        /// <param name="res"></param>
        private IDisplayablePropertiesGroupCollection MarkLinkedItems(IDisplayablePropertiesGroupCollection res) {
            // Without configuration, the rows built by the subclass are discarded and an empty
            // collection is returned.
            if (Config == null) {
                return DisplayablePropertiesGroupCollection.Empty();
            }

            // A flat snapshot of every group's rows is taken before any replacement, so matching
            // runs against the rows as originally built.
            var allRows = res.Groups.SelectMany(g => g.Rows).AsList();
            foreach (var element in Config.Elements) {
                if (element.GaltenixAttributeDefinition != null)
                {
                    // The element's own StringId plus the StringIds of any dependent definitions.
                    // For example, an attribute with two dependents yields three ids, and a row
                    // containing any of them gets marked.
                    var ids = new List<string>();

                    var dependentAttribute = element.GaltenixAttributeDefinition as IHasDependentDbAttributeDefinitions;
                    if (dependentAttribute != null && dependentAttribute.DependentDefinitions.Any())
                    {
                        ids.AddRange(dependentAttribute.DependentDefinitions.Select(d => d.StringId));
                    }

                    ids.Add(element.GaltenixAttributeDefinition.StringId);                    

                    // A row matches if a non-null field has one of the ids as its Id, or, for a
                    // DynUIAttributeDefinitionProxy field, as the StringId of the definition
                    // behind it. For any other field type the as-cast gives null, so only the
                    // plain Id is compared.
                    var matchingRows = allRows.Where(r => r.Fields.IgnoreNulls().Any(f => ids.Contains(f.Id) ||
                        ids.Contains(((DisplayableAttributeDefinitionProxy)(f as DynUIAttributeDefinitionProxy))?.Definition?.StringId)));

                    foreach (var row in matchingRows) {
                        IDisplayablePropertiesRow customRow = null;
                        // A row is left as it is for any other direction.
                        switch (element.Direction) {
                            // Key rows get the key icon. The two sync directions get their
                            // direction icon, labelled with the external attribute name.
                            case AttributeConfigurationElementDirection.Key: customRow = row.WithCustomContent(syncDirectionIconFactory.CreateKeyIcon()); break;
                            case AttributeConfigurationElementDirection.ToGaltenix: customRow = row.WithCustomContent(syncDirectionIconFactory.CreateToGaltenixIcon(element.ExternalAttributeLabel)); break;
                            case AttributeConfigurationElementDirection.ToExternalApplication: customRow = row.WithCustomContent(syncDirectionIconFactory.CreateToExternalIcon(element.ExternalAttributeLabel)); break;
                            // Moves on to the next matching row, leaving this one unmarked.
                            default: continue;
                        }

                        // Every group that shares at least one field Id with the row is a
                        // candidate. In each of them, the row with the same set of field Ids is
                        // replaced.
                        var rowGroups = res.Groups.Where(group => IsRowInGroup(group, row)).ToList();
                        if (rowGroups.Any()) {
                            foreach (var group in rowGroups) {
                                ReplaceRowWithCustomRow(group, row, customRow);
                            }
                        }
                    }
                }
            }

            // Second pass: in any group that holds at least one CustomGuiRow, every other row is
            // wrapped with an empty-space view. Groups without a CustomGuiRow are left unchanged.
            foreach (var group in res.Groups) {
                if (group.Rows.Any(row => row is CustomGuiRow)) {
                    // The rows are materialized first because ReplaceRowWithCustomRow writes into
                    // group.Rows while this loop runs.
                    var rowsToAdd = group.Rows.Where(row => !(row is CustomGuiRow)).AsList();
                    foreach (var row in rowsToAdd) {
                        var emptyRow = row.WithCustomContent(syncDirectionIconFactory.CreateEmptySpaceIconView());
                        ReplaceRowWithCustomRow(group, row, emptyRow);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Checks if a row is in a group
        /// </summary>
        /// <param name="group">Group to check</param>
        /// <param name="row">Row to check</param>
        /// <returns>True if found</returns>
        private bool IsRowInGroup(IDisplayablePropertiesGroup group, IDisplayablePropertiesRow row) {
            // A single shared field Id is enough. Null fields are skipped on the row being
            // checked.
            var rowIds = row.Fields.IgnoreNulls().Select(f => f.Id);
            return group.Rows.SelectMany(rows => rows.Fields).Select(f => f.Id).Intersect(rowIds).Any();
        }

        /// <summary>
        /// Checks if two rows are equal
        /// </summary>
        /// <param name="first">First row</param>
        /// <param name="last">Row to compare with</param>
        /// <returns>True if the rows are equal, otherwise false</returns>
        private bool AreRowsEqual(IDisplayablePropertiesRow first, IDisplayablePropertiesRow last) {
            var firstRowIds = first.Fields.Select(f => f.Id);
            var lastRowIds = last.Fields.Select(f => f.Id);

            // Rows are compared by their field Ids rather than by reference, so the snapshot row
            // taken earlier still finds its counterpart in the group's list.
            return firstRowIds.ContainsOnlySame(lastRowIds);
        }

        /// <summary>
        /// Replaces a row with a custom row
        /// </summary>
        /// <param name="owningGroup">Property group containing the row</param>
        /// <param name="row">Row to replace</param>
        /// <param name="customRow">Custom row</param>
        private void ReplaceRowWithCustomRow(IDisplayablePropertiesGroup owningGroup, IDisplayablePropertiesRow row, IDisplayablePropertiesRow customRow) {
            // Only the first row in the group with an equal field-id set is replaced.
            var rowToBeReplaced = owningGroup.Rows.IndexOf(groupRow => AreRowsEqual(groupRow, row));

            // IndexOf gives -1 when no row is equal; the group is then left unchanged.
            if (rowToBeReplaced == -1 || rowToBeReplaced >= owningGroup.Rows.Count) {
                return;
            }

            owningGroup.Rows[rowToBeReplaced] = customRow;
        }

        /// <summary>
        /// Builds displayable properties
        /// </summary>
        /// <returns></returns>
        private IDisplayablePropertiesGroupCollection BuildDisplayableProperties() {
            // Subclass rows first, then marking. This runs once per reset, on the first read of
            // propLoader.Value.
            var original = DoBuildDisplayableProperties();
            return MarkLinkedItems(original);
        }

        /// <summary>
        /// Resets properties
        /// </summary>
        private void ResetProperties() {
            // A new Lazy drops any cached collection. BuildDisplayableProperties reads Config at
            // first access, not at reset time.
            propLoader = new System.Lazy<IDisplayablePropertiesGroupCollection>(BuildDisplayableProperties);
        }
    }
}
