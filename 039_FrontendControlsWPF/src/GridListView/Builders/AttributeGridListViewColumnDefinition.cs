  /*
   * Builds a grid column that shows one attribute of a row object. The constructor derives the
   * display format and default width from the attribute's storage type and data type, and copies
   * the label, help text and group from the descriptor. Cell values come from calling a method
   * named GetValue with the attribute definition as its parameter, not from a binding path.
   * SetLabelPostFix and UseExtendedLabel apply label changes to the descriptor first and then read
   * them back, which keeps the column and the descriptor in step.
   * CreateFromDefinitionWithoutContext builds that descriptor itself from a bare attribute
   * definition.
   */
  using Frontend.Controls.WPF.GridListView.ColumnFilters;
  using Infrastructure;
  using Infrastructure.Extensions;
  using Infrastructure.ORM;
  using Infrastructure.ORM.Attribute;
  using Infrastructure.ORM.Property;
  using System;
  using System.Diagnostics;
  using System.Linq;
  using System.Windows.Media;
  
  namespace Frontend.Controls.WPF.GridListView.Builders
  {
  
      /// <summary>
      /// Also implements ICompactAttributeDescriptor, so callers can change the labels of the
      /// column the same way they would on a compact descriptor.
      /// </summary>
      [DebuggerDisplay("AttributeGLVColumnDefinition:  Label = {Label}, StringId = {StringId}, DefPos: {DefaultPosition}, CurPos: {CurrentPosition}")]
      public class AttributeGridListViewColumnDefinition : GridListViewColumnDefinitionBase, ICompactAttributeDescriptor
      {
  
          public AttributeGridListViewColumnDefinition(
              IAttributeDescriptor descriptor,
              string itemPath,
              Lazy<FiltersViewModel> filtersViewModel = null)
              : base(filtersViewModel)
          {
              this.AttributeDescriptor = descriptor;
              this.ObjectPath = itemPath;
  
              // Without an attribute type, the format and width set by the base class stay as they
              // are.
              if (descriptor.Attribute.AttributeType != null)
              {
                  // The storage type picks a first format and width. For example, an integer
                  // attribute gets the Integer format at width 60, and any storage type not listed
                  // falls back to Text at width 100.
                  switch (descriptor.Attribute.AttributeType.StorageType)
                  {
                      case AttributeStorageType.Integer:
                          DataFormat = ListViewColumnDataFormat.Integer;
                          DefaultWidth = 60;
                          break;
                      case AttributeStorageType.Numeric:
                          DataFormat = ListViewColumnDataFormat.Numeric;
                          DefaultWidth = 60;
                          break;
                      case AttributeStorageType.Boolean:
                          DataFormat = ListViewColumnDataFormat.Boolean;
                          DefaultWidth = 40;
                          break;
                      default:
                          DataFormat = ListViewColumnDataFormat.Text;
                          DefaultWidth = 100;
                          break;
                  }
                  // The data type checks run after the storage switch and override it. For
                  // example, a Color attribute stored as text ends with the Color format at width
                  // 25.
                  if (descriptor.Attribute.AttributeType.DataType == AttributeDataType.Color)
                  {
                      DataFormat = ListViewColumnDataFormat.Color;
                      DefaultWidth = 25;
                  }

                  if (descriptor.Attribute.AttributeType.DataType == AttributeDataType.Date)
                  {
                      DataFormat = ListViewColumnDataFormat.Date;
                      DefaultWidth = 60;
                  }

                  // DateTime changes only the format, so the width from the storage switch stays,
                  // for example 100 for text storage.
                  if (descriptor.Attribute.AttributeType.DataType == AttributeDataType.DateTime)
                  {
                      DataFormat = ListViewColumnDataFormat.DateTime;
                  }

                  if (descriptor.Attribute.AttributeType.DataType == AttributeDataType.Currency)
                  {
                      DataFormat = ListViewColumnDataFormat.Currency;
                      DefaultWidth = 60;
                  }
              }

              // Attribute columns are optional and off by default; AddIconFor in the builder
              // raises this for icon defaults.
              IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;
              this.Label = descriptor.Label;
              this.ColumnHelpText = descriptor.LabelHelpText;
              this.GroupName = descriptor.GroupName;
  
          }
  

          public AttributeDefinition AttributeDefinition => this.AttributeDescriptor.Attribute;
          public IAttributeDescriptor AttributeDescriptor { get; }
          public override string StringId => this.AttributeDefinition.StringId;

          /// <summary>
          /// Image columns sort by the StringId of the first database attribute that ToDbAttributes
          /// returns. If there is none, or the format is anything else, the base sort id is used.
          /// </summary>
          public override string SortStringId
          {
              get
              {
                  if (DataFormat == ListViewColumnDataFormat.ImageAsString || DataFormat == ListViewColumnDataFormat.ImageSource)
                  {
                      var getDbColumns = AttributeDefinition.ToDbAttributes();
                      if (getDbColumns.Any())
                      {
                          return getDbColumns.First().StringId;
                      }
                  }
                  return base.SortStringId;
              }
          }

          /// <summary>
          /// The path is empty because the grid reads the value through MethodName and
          /// MethodParameter, and there is no display function.
          /// </summary>
          public override string BindingPath => string.Empty;
          public override string MethodName => "GetValue";
          public override object MethodParameter => AttributeDefinition;
          public override GridListDisplayFunc Function => null;
  


          /// <summary>
          /// Falls back to the plain Label when the descriptor does not offer an extended label.
          /// </summary>
          public string ExtendedLabel =>
              this.AttributeDescriptor is ICompactAttributeDescriptor descriptor ? descriptor.ExtendedLabel : Label;

          /// <summary>
          /// Wraps a bare definition in a new AttributeDescriptor whose group is groupName, or the
          /// definition's attribute group when groupName is null.
          /// </summary>
          public static AttributeGridListViewColumnDefinition CreateFromDefinitionWithoutContext(AttributeDefinition definition,
                                                                                                 string groupName = null,
                                                                                                 string groupNamePrefix = "", string labelPrefix = "", string parentContext = "",
                                                                                                 string itemPath = null, Lazy<FiltersViewModel> getFiltersFunc = null, string labelHelpTextPrefix = "")
          {
              var columnDefinition = new AttributeGridListViewColumnDefinition(
                  new AttributeDescriptor(definition, null, groupName ?? definition.AttributeGroup, definition.Label, definition.LongLabel, labelPrefix, true, parentContext, labelHelpTextPrefix),
                  itemPath, getFiltersFunc);

              // A non-empty prefix gives a group of "prefix: group"; for example, "Icons" and
              // "General" give "Icons: General".
              if (!string.IsNullOrEmpty(groupNamePrefix))
              {
                  // Reads the group from the descriptor, which this assignment leaves unchanged,
                  // not from the column's GroupName.
                  columnDefinition.GroupName = groupNamePrefix + ": " + columnDefinition.AttributeDescriptor.GroupName;
              }

              return columnDefinition;
          }

          /// <summary>
          /// When the descriptor supports it, the postfix is applied there and both the label and
          /// the help text are read back. Otherwise only the column label gets the postfix after a
          /// space, and the help text is unchanged.
          /// </summary>
          public void SetLabelPostFix(string value)
          {
              if (this.AttributeDescriptor is ICompactAttributeDescriptor descriptor)
              {
                  descriptor.SetLabelPostFix(value);
                  this.Label = this.AttributeDescriptor.Label;
                  this.ColumnHelpText = this.AttributeDescriptor.LabelHelpText;
              }
              else
              {
                  this.Label += " " + value;
              }
          }

          /// <summary>
          /// Does nothing when the descriptor is not an ICompactAttributeDescriptor.
          /// </summary>
          public void UseExtendedLabel(bool value)
          {
              if (this.AttributeDescriptor is ICompactAttributeDescriptor descriptor)
              {
                  descriptor.UseExtendedLabel(value);
                  this.Label = this.AttributeDescriptor.Label;
                  this.ColumnHelpText = this.AttributeDescriptor.LabelHelpText;
              }
          }
      }
  }
