/*
 * Provides the grid-specific parts of the attribute picker. ColumnIncludeOptionMap is a singleton
 * two-way map between list-view include options and inclusion states. The included-column types
 * add width and data format to custom and descriptor-backed attributes. GridAttributeFactory turns
 * picker attributes into those included columns: custom ones first, then descriptor ones looked up
 * by StringId. An overload then overwrites width and current position from matching defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class ColumnIncludeOptionMap
    {
        /// <summary>
        /// The static constructor builds the single instance once, before Instance is first read.
        /// </summary>
        static ColumnIncludeOptionMap()
        {
            Instance = new ColumnIncludeOptionMap();
        }

        private ColumnIncludeOptionMap()
        {
            this.Mapping = new Dictionary<ListViewColumnIncludeOption, InclusionState>
                           {
                               { ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, InclusionState.OptionalDefaultOff },
                               { ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON, InclusionState.OptionalDefaultOn },
                               { ListViewColumnIncludeOption.MANDATORY_INTERNAL, InclusionState.MandatoryInternal },
                               { ListViewColumnIncludeOption.MANDATORY, InclusionState.Mandatory },
                           };
            // The inverse is derived from Mapping. Dictionary.Add throws on a repeated key, so
            // each InclusionState may come from only one include option.
            this.InverseMapping = new Dictionary<InclusionState, ListViewColumnIncludeOption>();
            foreach ( KeyValuePair<ListViewColumnIncludeOption, InclusionState> pair in this.Mapping )
            {
                this.InverseMapping.Add( pair.Value, pair.Key );
            }
        }

        public static ColumnIncludeOptionMap Instance { get; private set; }

        public Dictionary<ListViewColumnIncludeOption, InclusionState> Mapping { get; private set; }

        public Dictionary<InclusionState, ListViewColumnIncludeOption> InverseMapping { get; private set; }
    }

    [System.Diagnostics.DebuggerDisplay( "InUseGridCustomAttribute: {GroupName} : {Label} - Id={StringId} @ CurrentPosition: {CurrentPosition}, Default at {DefaultPosition}, Width={Width}" )]
    public class IncludedGridCustomAttribute : IncludedAttribute, IIncludedGridAttribute
    {
        public IncludedGridCustomAttribute( string id, string groupName, string helpText, string label, ListViewColumnDataFormat dataFormat, int width, bool mandatory )
            : base( id, groupName, helpText, label, mandatory )
        {
            this.DataFormat = dataFormat;
            this.Width = width;
        }

        public int Width { get; set; }

        public ListViewColumnDataFormat DataFormat { get; set; }
    }

    [System.Diagnostics.DebuggerDisplay( "InUseGridDescriptorAttribute: {GroupName} : {Label} - Id={StringId} @ CurrentPosition: {CurrentPosition}, Default at {DefaultPosition}, Width={Width}" )]
    public class IncludedGridDescriptorAttribute : IncludedDescriptorAttribute, IIncludedGridAttribute
    {
        public IncludedGridDescriptorAttribute( string id, string groupName, string helpText, string label, IAttributeDescriptor attributeDescriptor, ListViewColumnDataFormat dataFormat, int width, bool mandatory )
            : base( id, groupName, helpText, label, attributeDescriptor, mandatory )
        {
            this.DataFormat = dataFormat;
            this.Width = width;
        }

        public int Width { get; set; }

        public ListViewColumnDataFormat DataFormat { get; set; }
    }

    public class GridAttributeFactory : IContextAwareAttributeFactory
    {
        public GridAttributeFactory( IItemPropertyMapperAttributeDescriptorBuilder descriptorBuilder )
        {
            this.DescriptorBuilder = descriptorBuilder;
        }

        public IItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder { get; private set; }

        public IEnumerable<IIncludedAttribute> CreateFrom( IEnumerable<IAttributeDescriptor> attributeDescriptors )
        {
            throw new NotSupportedException();
        }

        public IIncludedAttribute CreateFrom( IAttributeDescriptor attributeDescriptor )
        {
            return this.CreateFrom( new[] { attributeDescriptor } ).Single();
        }

        public IDescriptorAttribute CreateFrom( IAttributeDescriptor descriptor, IAttributeDefault attributeDefault, IsReadOnlyOverride readonlyValue )
        {
            // Casting null yields null, so the null check below still works. A non-null default
            // that is not grid column info throws InvalidCastException here.
            var defaults = (IDefaultGridListViewColumnInfo)attributeDefault;

            if ( attributeDefault == null )
            {
                // Without a default, the column is optional and off, has no position (-1), is
                // formatted as text and is 100 wide.
                return new GridDescriptorAttribute( descriptor, InclusionState.OptionalDefaultOff, -1, ListViewColumnDataFormat.Text, 100, readonlyValue );
            }

            // The data format is always Text; only state, position and width come from the
            // default.
            return new GridDescriptorAttribute( descriptor, attributeDefault.State, attributeDefault.Position, ListViewColumnDataFormat.Text, defaults.Width, readonlyValue );
        }

        public IEnumerable<IIncludedAttribute> CreateFrom( IEnumerable<IAttribute> unused )
        {
            // The input is materialized because it is enumerated twice, by OfType and by Except.
            List<IAttribute> attributes = unused.ToList();
            var attributesAsIncludedAttributes = new List<IIncludedAttribute>();

            // Create IncludedGridCustomAttributes first
            List<IGridCustomAttribute> customAttributes = attributes.OfType<IGridCustomAttribute>().ToList();
            foreach ( IGridCustomAttribute customAttribute in customAttributes )
            {
                // Every field, including both positions, is copied from the custom attribute;
                // IsMandatory turns the state into the boolean flag.
                var inUse = new IncludedGridCustomAttribute( customAttribute.StringId, customAttribute.GroupName, customAttribute.HelpText, customAttribute.Label, customAttribute.DataFormat, customAttribute.Width, IsMandatory( customAttribute ) )
                            {
                                CurrentPosition = customAttribute.CurrentPosition,
                                DefaultPosition = customAttribute.DefaultPosition
                            };
                attributesAsIncludedAttributes.Add( inUse );
            }

            // Create IncludedGridDescriptorAttributes second
            var descriptorAttributes = attributes.Except( customAttributes ).Cast< IGridDescriptorAttribute >().ToList();           
            foreach ( IGridDescriptorAttribute descriptorAttribute in descriptorAttributes )
            {
                // A null result is handled below by falling back to the attribute's own descriptor
                // and texts.
                IAttributeDescriptor descriptor = DescriptorBuilder.GetAttributeDescriptorByStringId( descriptorAttribute.StringId );

                IncludedGridDescriptorAttribute inUse;
                if (descriptor == null)
                {
                    // For test purposes: if no descriptor found, because the builder is being tested
                    inUse = new IncludedGridDescriptorAttribute( descriptorAttribute.StringId, descriptorAttribute.GroupName, descriptorAttribute.HelpText, descriptorAttribute.Label, descriptorAttribute.AttributeDescriptor, descriptorAttribute.DataFormat, descriptorAttribute.Width, IsMandatory( descriptorAttribute ) )
                            {
                                CurrentPosition = descriptorAttribute.CurrentPosition,
                                DefaultPosition = descriptorAttribute.DefaultPosition
                            };                    
                }
                else
                {
                    // Id, group, help text and label come from the builder's descriptor; data
                    // format, width, mandatory flag and positions still come from the attribute.
                    inUse = new IncludedGridDescriptorAttribute( descriptor.StringId, descriptor.GroupName, descriptor.LabelHelpText, descriptor.Label, descriptor, descriptorAttribute.DataFormat, descriptorAttribute.Width, IsMandatory( descriptorAttribute ) )
                            {
                                CurrentPosition = descriptorAttribute.CurrentPosition,
                                DefaultPosition = descriptorAttribute.DefaultPosition
                            };
                }
                attributesAsIncludedAttributes.Add( inUse );
            }

            // The result lists custom columns first and descriptor columns after them, not in
            // input order.
            return attributesAsIncludedAttributes.ToList();
        }

        public IEnumerable<IIncludedAttribute> CreateFrom( IEnumerable<IAttribute> unused, IEnumerable<IAttributeDefault> attributeDefaults )
        {
            // Cast wraps the list returned by CreateFrom without copying it, so the width and
            // position edits in the loop are visible in the returned sequence.
            IEnumerable<IIncludedGridAttribute> inUseGridAttributes = this.CreateFrom( unused ).Cast< IIncludedGridAttribute >();
            foreach ( IIncludedGridAttribute inUseGridAttribute in inUseGridAttributes )
            {
                // SingleOrDefault throws InvalidOperationException if more than one default
                // matches the id. A default that is not grid column info becomes null and is
                // ignored. Only CurrentPosition is overwritten; DefaultPosition keeps the
                // attribute's value.
                var attributeDefault = attributeDefaults.SingleOrDefault( ad => ad.StringId.TechnicalEquals( inUseGridAttribute.StringId ) ) as IDefaultGridListViewColumnInfo;
                if ( attributeDefault != null )
                {
                    inUseGridAttribute.Width = attributeDefault.Width;
                    inUseGridAttribute.CurrentPosition = attributeDefault.Position;
                }
            }
            return inUseGridAttributes;
        }

        public IIncludedAttribute CreateFrom( IAttribute included )
        {
            return this.CreateFrom( new [] { included } ).Single();
        }

        private static bool IsMandatory( IAttribute customAttribute )
        {
            // Both Mandatory and MandatoryInternal count as mandatory; the two optional states do
            // not.
            return customAttribute.State == InclusionState.Mandatory || customAttribute.State == InclusionState.MandatoryInternal;
        }
    }

    public class GridAttributeFactory<TEntityType> : GridAttributeFactory, IContextAwareAttributeFactory<TEntityType>
        where TEntityType : DbParametricItem
    {
        public GridAttributeFactory( ItemPropertyMapperAttributeDescriptorBuilder<TEntityType> descriptorBuilder )
            : base( descriptorBuilder )
        {
            this.DescriptorBuilder = descriptorBuilder;
        }

        /// <summary>
        /// This hides the base property with a typed one. Code holding a GridAttributeFactory
        /// reference reads the base property, which the base constructor set to the same builder.
        /// </summary>
        public new IItemPropertyMapperAttributeDescriptorBuilder<TEntityType> DescriptorBuilder { get; private set; }
    }
}
