/*
 * Maps DeliveryOccurrence onto consignation_view, binding plain columns to scalar properties and
 * three foreign keys to related objects.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class DeliveryOccurrenceMapper : DbItemMapper<DeliveryOccurrence>
	{
		public DeliveryOccurrenceMapper() : base("consignation_view")
		{
			// The two id columns are also the BelongsTo keys below, so the raw id and the related
			// object come from the same column.
			Value("individual_id").BindTo(x => x.IndividualId).WithAttributeType(new AttributeType(AttributeDataType.IntId));
			Value("occurrence_id").BindTo(x => x.OccurrenceId).WithAttributeType(new AttributeType(AttributeDataType.IntId));
			Value("comment").BindTo(x => x.Comment).WithLabelConstant("LANG_COMMENT");
			Value("followup").BindTo(x => x.FollowUp).WithLabelConstant("LANG_FOLLOWUP").NotNullable();
			Value("followup_by").BindTo(x => x.FollowUpBy).WithLabelConstant("LANG_FOLLOWUP_BY");

			BelongsTo<Individual>("individual_id").BindTo(x => x.Individual);
			BelongsTo<Occurrence>("occurrence_id").BindTo(x => x.Occurrence);
			// Status keys are strings, hence the String foreign key type, matching the string
			// status column in DeliveryOccurrenceStatusMapper.
			BelongsTo<DeliveryOccurrenceStatus>("status").ForeignKeyType(new AttributeType(AttributeDataType.String)).BindTo(x => x.Status);
		}
	}
}
