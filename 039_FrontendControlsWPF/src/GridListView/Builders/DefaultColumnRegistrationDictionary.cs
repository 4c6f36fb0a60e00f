  /*
   * A dictionary of default column registrations keyed by position, with queries that return the
   * registrations in one of their forms. Each query materialises a list, so a result does not
   * change when entries are added later.
   */
  using Frontend.Controls.WPF.GridListView;
  using Infrastructure.Extensions;
  using Infrastructure.ORM.Attribute;
  using System.Collections.Generic;
  using System.Linq;
  
  namespace Frontend.Controls.WPF.GridListView.Builders
  {

      public class DefaultColumnRegistrationDictionary : Dictionary<int, DefaultColumnRegistration>
      {

          public IEnumerable<IGridListViewColumnDefinition> GetDefaultsRegisteredAsColumnDefinitions()
          {
              return this.Values
              .Where(dc => dc.AsColumnDefinition != null)
              .Select(dc => dc.AsColumnDefinition)
              .ToList();
          }

          public IEnumerable<AttributeDefinition> GetDefaultsRegisteredAsAttributeDefinitions()
          {
              return this.Values
              .Where(dc => dc.AsAttributeDefinition != null)
              .Select(dc => dc.AsAttributeDefinition)
              .ToList();
          }

          public IEnumerable<IDefaultGridListViewColumnInfo> GetDefaultsRegisteredAsColumnInfo()
          {
              return this.Values
              .Where(dc => dc.AsDefaultColumnInfo != null)
              .Select(dc => dc.AsDefaultColumnInfo)
              .ToList();
          }

          /// <summary>
          /// Finds the first attribute registration whose string id matches by TechnicalEquals and
          /// returns its info. Returns null if nothing matches or if the match carries no info.
          /// </summary>
          public IDefaultGridListViewColumnInfo GetColumnInfoForAttributeDefinition(AttributeDefinition attributeDefinition)
          {
              return this.Values
                  .Where(v => v.AsAttributeDefinition != null)
                  .FirstOrDefault(v => v.AsAttributeDefinition.StringId.TechnicalEquals(attributeDefinition.StringId))
                  ?.AsDefaultColumnInfo;
          }
      }
  }
