/*
 * Turns quick-search text into a database filter over room fields, and produces a tooltip naming
 * those fields. One private method serves both uses. It adds one filter factory per room attribute
 * and, in tooltip mode, also appends a heading and the attribute labels to the cached tooltip
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Search;
using Domain.Services.Filter;
using Frontend.Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Domain;
using Languages;
using Infrastructure.Extensions;
using Desktop.Common.Filter;

namespace Desktop.Rooms.Navigation
{
  /// <summary>
  /// Creates a QuickSearchFilter
  /// </summary>
  public class RoomQuickSearchFilterBuilder : IQuickSearchFilterBuilder
  {

    private string toolTipText;
    public string ToolTipText
    {
      get
      {
        // Built once and cached. The heading must be set before the call below, because that call
        // appends to this field. Its returned filter is discarded. The result reads "<quick
        // search>:\n\n<room>\n<label1>, <label2>, ..." with trailing blank lines trimmed.
        if (string.IsNullOrEmpty(toolTipText))
        {
          toolTipText = string.Format("{0}:\n\n", Language.GetLang("LANG_QUICK_SEARCH"));
          BuildSearchFilter("galteNix", true);
          toolTipText = toolTipText.Trim();
        }
        return toolTipText;
      }
    }

    public IFilterFactory BuildSearchFilter(string searchText)
    {
      return BuildSearchFilter(searchText, false);
    }

    public IFilterFactory BuildSearchFilter(string searchText, bool buildToolTip)
    {
      var builder = new FilterFactoryBuilder();
      var factories = new List<IFilterFactory>();

      CreateRoomFilter(searchText, builder, factories, buildToolTip);

      // Wraps the four per-attribute factories (full name, number, user room number, function
      // number) in one composite.
      return new CompositeDbFilterFactory(factories, false);
    }

    private void CreateRoomFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
    {
      var mapper = LegacyItemPropertyMapperFactory.Create<Room>();

      var attributes = new AttributeDefinition[] 
      {
        mapper.GetProperty(room => room.FullName),
        mapper.GetProperty(room => room.Number),
        mapper.GetProperty(room => room.UserRoomNumber),
        mapper.GetProperty(room => room.RoomFunctionNumber)
      };

      // Select is lazy, and ForEach runs it, adding one factory per attribute with the same search
      // text.
      attributes.Select((prop) => builder.CreateDbFilterFactory<Room>(prop, searchText)).ForEach((f) => factories.Add(f));

      if (buildToolTip)
      {
        var descriptor = ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper);
        toolTipText += string.Format("{0}\n{1}\n\n", Language.GetLang("LANG_ROOM"), string.Join(", ", attributes.Select(prop => descriptor.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
      }
    }

  }
}
