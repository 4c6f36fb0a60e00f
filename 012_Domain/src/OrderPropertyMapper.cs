/*
 * Builds the set of order properties that can be shown and updated, entirely inside the
 * constructor. The set holds every property from the order's database mapper, three computed
 * columns, dynamic specification attributes and the related agreement's properties. The first four
 * groups of properties all go under the general marks heading, except the dynamic attributes,
 * which carry their own group. The computed columns are SQL subqueries that the ORM splices into
 * the query around the order row's table alias.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using System;
using Infrastructure.ORM.Property.Mapper;
using Domain.DynGui;
using Languages;
using Infrastructure.ORM.Attribute;
using ILanguage = Languages.Language;
using DataType = Infrastructure.AttributeType;
using AttributeDataType = Infrastructure.AttributeDataType;

namespace Domain
{
    /// <summary>
    /// Specifies mappings for updating order information
    /// </summary>
    public class OrderPropertyMapper : ItemPropertyMapper<Order>
    {
        public OrderPropertyMapper(IItemPropertyMapperFactory mapperFactory,
            IOrderPropertyMapperSettings settings) : base(mapperFactory)
        {
            var markGroup = ILanguage.Get("LANG_GENERAL_MARKS");
            AddAllPropertiesFromDbMapper(markGroup);
            
            // The lambda gets the order table's alias: alias "o" gives "(SELECT time FROM
            // tender_order_log WHERE order_id = o.order_id ORDER BY time DESC LIMIT 1)", which is
            // the newest log time, or NULL for an order with no log rows.
            DbContextSelectAttributeDefinition orderChangedAttribute = NewSelectAttribute(
                "order_changed",
                order => "(SELECT time FROM tender_order_log WHERE order_id = " + order + ".order_id ORDER BY time DESC LIMIT 1)",
                AttributeDataType.DateTime,
                ILanguage.Get("LANG_CHANGED"));

            // Uses the same filter and ordering as order_changed, so it returns the username
            // stored on the newest log row, or NULL when there is none.
            DbContextSelectAttributeDefinition orderChangedByAttribute = NewSelectAttribute(
                "order_changed_by",
                order => "(SELECT username FROM tender_order_log WHERE order_id = " + order + ".order_id ORDER BY time DESC LIMIT 1)",
                AttributeDataType.String,
                ILanguage.Get("LANG_CHANGED_BY"));

            AddProperty(orderChangedAttribute, markGroup);
            AddProperty(orderChangedByAttribute, markGroup);
            // Counts the files mapped to the order; count(*) yields 0 rather than NULL when no
            // file is mapped.
            DbContextSelectAttributeDefinition docAttribute = NewSelectAttribute(
                   "no_docs",
                   order => "(select count(*) from order_file_map file where file.order_id = " + order + ".order_id)",
                   AttributeDataType.Long,
                   ILanguage.Get("LANG_NUMBER_OF_DOCUMENTS"));

            AddProperty(docAttribute, markGroup);

            // Each dynamic attribute is labelled "<specification text> - <flag name>" and joined
            // to the order through order_id; the group argument of the label lambda is not used.
            var attributes = settings.OrderCache.BuildDynamicDataAttributes<Order, OrderData>(
                (flag, group) => $"{ILanguage.Get("LANG_SPESIFICATION")} - {flag.Name}",
                "order_id");

            foreach (AttributeDefinition attribute in attributes)
            {
                // Grouped by each attribute's own group format, not by the marks group.
                AddProperty(attribute, attribute.AttributeGroupFormat);
            }
            // Adds the agreement's properties under the agreement heading.
            AddRelatedMapper(order => order.Agreement, ILanguage.Get("LANG_AGREEMENT"));
        }
    }
}
