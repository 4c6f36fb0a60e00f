/*
 * Maps Order onto tender_order: order_id is the serial key, number and name are bound to
 * properties, other columns are typed, labelled values only, and agreement_id resolves to the
 * related Agreement.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class OrderMapper : DbItemMapper<Order>
	{
		public OrderMapper() : base("tender_order")
		{
			SerialId("order_id").BindTo(order => order.Id);
			Value("no").WithAttributeType(AttributeDataType.String).BindTo(order => order.Number).WithLabelConstant("LANG_NUMBER");
			Value("name").WithAttributeType(AttributeDataType.String).BindTo(order => order.Name).WithLabelConstant("LANG_NAME");
			// locked and the two comment columns have no Order property.
			Value("locked").WithAttributeType(AttributeDataType.Boolean).WithLabelConstant("LANG_LOCKED");
			Value("consignation_comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_CONSIGNATION_COMMENT");
			Value("supplier_comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_SUPPLIER_COMMENT");
			// One AttributeType, with Domain storage and Date data, is shared by all three date
			// columns, so a change here affects each of them.
			var dateAttributeType = new AttributeType(AttributeStorageType.Domain, AttributeDataType.Date);
			Value("delivery_date").WithAttributeType(dateAttributeType).WithLabelConstant("LANG_DELIVERYDATE");
			Value("confirmed_delivery_date").WithAttributeType(dateAttributeType).WithLabelConstant("LANG_CONFIRMED_DELIVERYDATE");
			Value("received_date").WithAttributeType(dateAttributeType).WithLabelConstant("LANG_RECEIVED_DATE");

			BelongsTo<Agreement>("agreement_id").BindTo(x => x.Agreement);
		}
	}
}
