/*
 * Maps Firm to the supplier relation, keyed by supplier_id, with a label for each column. Contacts
 * load as a one-to-many collection through their supplier_id column, matching FirmContactMapper,
 * and the parent firm through parent_id. Name is the only column marked non-nullable.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class FirmMapper : DbItemMapper<Firm>
    {
        public FirmMapper()
            : base("supplier")
        {
            SerialId("supplier_id").BindTo(x => x.Id).WithLabelConstant("LANG_ID");
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME").NotNullable();
            Value("address").BindTo(x => x.PostalAddress).WithLabelConstant("LANG_POSTAL_ADDRESS");
            Value("address2").BindTo(x => x.StreetAddress).WithLabelConstant("LANG_DELIVERY_ADDRESS");
            // Both phone columns share one translated label, so the slot number is appended: if
            // LANG_PHONE translates to "Phone", the labels are "Phone1" and "Phone2"; the same
            // applies to the fax columns below. Labels are built when the mapper is constructed.
            Value("phone_1").BindTo(x => x.PhoneNumber1).WithLabel($"{Language.Get("LANG_PHONE")}1");
            Value("phone_2").BindTo(x => x.PhoneNumber2).WithLabel($"{Language.Get("LANG_PHONE")}2");
            Value("fax_1").BindTo(x => x.FaxNumber1).WithLabel($"{Language.Get("LANG_FAX")}1");
            Value("fax_2").BindTo(x => x.FaxNumber2).WithLabel($"{Language.Get("LANG_FAX")}2");
            Value("email").BindTo(x => x.EmailAddress).WithLabelConstant("LANG_EMAIL");
            Value("homepage").BindTo(x => x.Homepage).WithLabelConstant("LANG_HOMEPAGE");
            Value("organization_no").BindTo(x => x.OrganizationNumber).WithLabelConstant("LANG_ORGANIZATIONNO");
            Value("business_type").BindTo(x => x.BusinessType).WithLabelConstant("LANG_BUSINESSTYPE");
            Value("note").BindTo(x => x.Note).WithLabelConstant("LANG_NOTE");
            Value("country").BindTo(x => x.Country).WithLabelConstant("LANG_COUNTRY");

            HasMany(x => x.Contacts, "supplier_id");
            // Self-reference: the parent is another row of the same supplier relation.
            BelongsTo<Firm>("parent_id").BindAlwaysTo(x => x.ParentFirm);
        }
    }
}
