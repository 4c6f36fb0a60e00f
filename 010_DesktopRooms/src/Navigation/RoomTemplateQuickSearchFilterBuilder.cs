/*
 * Turns quick-search text into a database filter over room template fields, and builds a tooltip
 * listing them. One private method does both. It adds a filter factory for the template name and
 * for the room function number, and in tooltip mode appends a standard-room heading and those two
 * labels to the cached tooltip text.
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

namespace Desktop.Rooms.Navigation
{
  public class RoomTemplateQuickSearchFilterBuilder : IQuickSearchFilterBuilder
  {

    private string toolTipText;
    public string ToolTipText
    {
      get
      {
        // Built once and cached. The heading is set first because the call below appends to this
        // field, and its returned filter is discarded. The result reads "<quick
        // search>:\n\n<standard room>\n<label1>, <label2>", trimmed at the end.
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

      CreateRoomTemplateFilter(searchText, builder, factories, buildToolTip);

      return new CompositeDbFilterFactory(factories, false);
    }

    private void CreateRoomTemplateFilter(string searchText, FilterFactoryBuilder builder, ICollection<IFilterFactory> factories, bool buildToolTip)
    {
      var mapper = LegacyItemPropertyMapperFactory.Create<RoomTemplate>();

      var attributes = new AttributeDefinition[] 
      {
        mapper.GetProperty(roomTemplate => roomTemplate.Name),
        mapper.GetProperty(roomTemplate => roomTemplate.RoomFunctionNumber)
      };

      // Select is lazy, and ForEach runs it, yielding exactly two factories sharing the search
      // text, later combined into one composite.
      attributes.Select((prop) => builder.CreateDbFilterFactory<RoomTemplate>(prop, searchText)).ForEach((f) => factories.Add(f));

      if (buildToolTip)
      {
        var descriptor = ItemPropertyMapperAttributeDescriptorBuilder.Create(mapper);
        toolTipText += string.Format("{0}\n{1}\n\n", Language.GetLang("LANG_STANDARD_ROOM"), string.Join(", ", attributes.Select(prop => descriptor.GetAttributeDescriptorForAttributeDefinition(prop).Label)));
      }
    }

  }
}
