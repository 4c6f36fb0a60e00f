/*
 * Declares how Tender maps to the tender table. Only the id, name, number, lock flag and tender
 * group are bound to Tender properties. The other columns are declared with a type and a label but
 * no BindTo, so they exist as attributes with no backing member. The two user relations are
 * read-only and keyed by strings.
 */
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using Languages;
using DataType = Infrastructure.AttributeType;
using AttributeDataType = Infrastructure.AttributeDataType;

namespace Domain
{
    public class TenderMapper : DbItemMapper<Tender>
    {
        public TenderMapper()
            : base("tender")
        {
            SerialId("tender_id").BindTo(x => x.Id);
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("tender_no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
            // Locked has a private setter, so this binding is how it gets its value.
            Value("locked").BindTo(x => x.Locked).WithLabelConstant("LANG_LOCKED");
            // Neither budget column is bound to a Tender property; they are typed as currency for
            // display and editing.
            Value("budget_price").WithAttributeType(AttributeDataType.Currency).WithLabelConstant("LANG_TENDER_COST_BUDGET");            
            Value("budget_price_option").WithAttributeType(AttributeDataType.Currency).WithLabelConstant("LANG_TENDER_COST_BUDGET_OPTION");            
            Value("note")
                .WithAttributeType(AttributeDataType.String)
                .WithLabelConstant("LANG_NOTE");
            Value("progress_comment")
                .WithAttributeType(AttributeDataType.String)
                .WithLabelConstant("LANG_PROGRESS");
            Value("conclusion")
                .WithAttributeType(AttributeDataType.String)
                .WithLabelConstant("LANG_CONCLUSION");
            // The created and last_changed timestamps are exposed only as attributes.
            Value("created")
                .WithAttributeType(AttributeDataType.DateTime)
                .WithLabelConstant("LANG_CREATED");
            Value("last_changed")
                .WithAttributeType(AttributeDataType.DateTime)
                .WithLabelConstant("LANG_LAST_CHANGED");


            // User keys are strings, so the foreign key type is overridden, and the relation is
            // read-only so the mapper never writes created_by.
            BelongsTo<GaltenixUser>("created_by")
               .ForeignKeyType(new DataType(AttributeDataType.String))
                .AsReadOnly();

            BelongsTo<GaltenixUser>("last_changed_by")
               .ForeignKeyType(new DataType(AttributeDataType.String))
                .AsReadOnly();

            // Loads TenderGroup through tender_structure_id.
            BelongsTo<TenderGroup>("tender_structure_id")
                .BindTo((Tender x) => x.TenderGroup);
        }
    }
}
