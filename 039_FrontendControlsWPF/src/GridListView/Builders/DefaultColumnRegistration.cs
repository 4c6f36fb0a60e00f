  /*
   * Records one default column under its default and current positions, together with the source
   * it was built from: a column info, an attribute definition, both of these, or a full column
   * definition. The dictionary queries choose registrations by which source is non-null, so the
   * unused sources stay null.
   */
  using System.Diagnostics;
  using Infrastructure.ORM.Attribute;
  
  namespace Frontend.Controls.WPF.GridListView.Builders
  {
      [DebuggerDisplay("DefPos={DefaultPosition}, CurPos={CurrentPosition}, IdOrNothing={StringIdForDebuggerDisplay}")]
      public class DefaultColumnRegistration
      {
          
          /// <summary>
          /// Both positions come from the info's single Position.
          /// </summary>
          public DefaultColumnRegistration(IDefaultGridListViewColumnInfo defaultColumnInfo)
              : this(defaultColumnInfo.Position, defaultColumnInfo.Position)
          {
              AsDefaultColumnInfo = defaultColumnInfo;
              StringIdForDebuggerDisplay = defaultColumnInfo.StringId;
          }

          public DefaultColumnRegistration(AttributeDefinition asAttributeDefinition, int defaultPosition, int currentPosition)
              : this(defaultPosition, currentPosition)
          {
              AsAttributeDefinition = asAttributeDefinition;
              StringIdForDebuggerDisplay = asAttributeDefinition.StringId;
          }

          /// <summary>
          /// The debugger id joins both string ids with no separator.
          /// </summary>
          public DefaultColumnRegistration(AttributeDefinition asAttributeDefinition, IDefaultGridListViewColumnInfo asDefaultColumnInfo)
              : this(asDefaultColumnInfo.Position, asDefaultColumnInfo.Position)
          {
              AsAttributeDefinition = asAttributeDefinition;
              AsDefaultColumnInfo = asDefaultColumnInfo;
              StringIdForDebuggerDisplay = asAttributeDefinition.StringId + asDefaultColumnInfo.StringId;
          }

          /// <summary>
          /// Only this form can hold different default and current positions, both read from the
          /// column definition.
          /// </summary>
          public DefaultColumnRegistration(IGridListViewColumnDefinition asColumnDefinition)
              : this(asColumnDefinition.DefaultPosition, asColumnDefinition.CurrentPosition)
          {
              AsColumnDefinition = asColumnDefinition;
              StringIdForDebuggerDisplay = asColumnDefinition.StringId;
          }

          /// <summary>
          /// Shared base: the debugger id starts empty and the public constructors overwrite it.
          /// </summary>
          private DefaultColumnRegistration(int defaultPosition, int currentPosition)
          {
              this.CurrentPosition = currentPosition;
              this.DefaultPosition = defaultPosition;
              StringIdForDebuggerDisplay = string.Empty;
          }

          public int CurrentPosition { get; }
          public int DefaultPosition { get; }
          public string StringIdForDebuggerDisplay { get; private set; }
          public IDefaultGridListViewColumnInfo AsDefaultColumnInfo { get; }
          public AttributeDefinition AsAttributeDefinition { get; }
          public IGridListViewColumnDefinition AsColumnDefinition { get; }
      }
  }
