/*
 * Maps Offer onto the offer table. Only tender_id, supplier_id and no are bound to Offer
 * properties. The received, approval, evaluation, opening, created and last-changed columns carry
 * just a data type and a label. The two user links take string keys and are read-only, and the
 * supplier, contact and tender links resolve to related objects.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class OfferMapper : DbItemMapper<Offer>
	{
		public OfferMapper() : base("offer")
		{
			// tender_id and supplier_id are each read twice: here as IntId values, and below as
			// BelongsTo keys.
			Value("tender_id").BindTo(x => x.TenderId).WithAttributeType(new AttributeType(AttributeDataType.IntId));
			Value("supplier_id").BindTo(x => x.SupplierId).WithAttributeType(new AttributeType(AttributeDataType.IntId));
			// Number is an int?, so it can hold a missing offer number.
			Value("no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
			// These columns have no field on Offer; they become typed, labelled properties only.
			Value("recived").WithAttributeType(AttributeDataType.DateTime).WithLabelConstant("LANG_RECEIVED");
			Value("offer_approved").WithAttributeType(AttributeDataType.Boolean).WithLabelConstant("LANG_APPROVED_OFFER");
			Value("offer_approved_comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_APPROVED_OFFER_COMMENT");
			Value("supplier_approved").WithAttributeType(AttributeDataType.Boolean).WithLabelConstant("LANG_APPROVED_SUPPLIER");
			Value("supplier_approved_comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_APPROVED_SUPPLIER_COMMENT");
			Value("evaluation").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_EVALUATION");
			Value("opening_sum").WithAttributeType(AttributeDataType.Money).WithLabelConstant("LANG_OPENING_SUM");
			Value("opening_comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_COMMENT");
			Value("created").WithAttributeType(AttributeDataType.DateTime).WithLabelConstant("LANG_CREATED");
			Value("last_changed").WithAttributeType(AttributeDataType.DateTime).WithLabelConstant("LANG_LAST_CHANGED");

			// User keys are strings, hence the String foreign key type; both user links are marked
			// read-only.
			BelongsTo<GaltenixUser>("created_by").ForeignKeyType(new AttributeType(AttributeDataType.String)).AsReadOnly();
			BelongsTo<GaltenixUser>("last_changed_by").ForeignKeyType(new AttributeType(AttributeDataType.String)).AsReadOnly();
			BelongsTo<Firm>("supplier_id").BindTo(x => x.Supplier);
			// supplier_contact_id has no matching scalar property, only the ContactPerson link.
			BelongsTo<FirmContact>("supplier_contact_id").BindTo(x => x.ContactPerson);
			BelongsTo<Tender>("tender_id").BindTo(x => x.Tender);
		}
	}
}
