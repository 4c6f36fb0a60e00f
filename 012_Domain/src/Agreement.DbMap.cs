/*
 * Maps the Agreement entity onto the "agreement" table. Some columns are bound to Agreement
 * properties, others are declared only as typed attributes with a label constant, and a
 * composite-key relation links each agreement to its Offer.
 */
using System;
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Languages;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Domain
{
	public class Agreement : DbParametricItem
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public string Number { get; set; }

		public bool Locked { get; private set; }

		public Offer Offer { get; private set; }
	}

	public class AgreementMapper : DbItemMapper<Agreement>
	{
		public AgreementMapper() : base("agreement")
		{
			SerialId("agreement_id").BindTo(x => x.Id);
			Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
			Value("no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
			Value("locked").BindTo(x => x.Locked).WithLabelConstant("LANG_LOCKED");
			// These columns have no BindTo, so no property of Agreement receives them. They exist
			// only as attributes with a data type and a language label.
			Value("agreement_date").WithAttributeType(AttributeDataType.Date).WithLabelConstant("LANG_DATE");
			Value("comment").WithAttributeType(AttributeDataType.String).WithLabelConstant("LANG_COMMENT");
			Value("sum_purchase").WithAttributeType(AttributeDataType.Decimal).WithLabelConstant("LANG_AGREEMENT_VALUE");
			Value("sum_option").WithAttributeType(AttributeDataType.Decimal).WithLabelConstant("LANG_AGREEMENT_VALUE_OPTION");

			// The link to Offer uses two columns on each side. An agreement belongs to the offer
			// whose tender_id and supplier_id both match its own.
			var rib = BelongsTo<Offer>(new List<string> { "tender_id", "supplier_id" }, new List<string> { "tender_id", "supplier_id" });
			rib.BindTo<Offer>(x => x.Offer);
		}
	}
}
