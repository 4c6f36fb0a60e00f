/*
 * Maps FirmContact to the supplier_contact relation and attaches a label constant to each
 * displayed column. The supplier_id column is bound twice: once as the plain FirmId value and once
 * as the BelongsTo link that loads the Firm.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class FirmContactMapper : DbItemMapper<FirmContact>
    {
        public FirmContactMapper()
            : base("supplier_contact")
        {
            SerialId("id").BindTo(x => x.Id).WithLabelConstant("LANG_CONTACT_ID");
            Value("first_name").BindTo(x => x.FirstName).WithLabelConstant("LANG_FIRSTNAME");
            Value("last_name").BindTo(x => x.LastName).WithLabelConstant("LANG_LASTNAME");
            Value("phone_cell").BindTo(x => x.CellPhoneNumber).WithLabelConstant("LANG_PHONE_CELL");
            Value("phone_work").BindTo(x => x.WorkPhoneNumber).WithLabelConstant("LANG_PHONE_WORK");
            Value("fax").BindTo(x => x.FaxNumber).WithLabelConstant("LANG_FAX");
            Value("email").BindTo(x => x.EmailAddress).WithLabelConstant("LANG_EMAIL");
            Value("position").BindTo(x => x.Position).WithLabelConstant("LANG_POSITION2");
            Value("note").BindTo(x => x.Note).WithLabelConstant("LANG_NOTE");
            Value("supplier_id").BindTo(x => x.FirmId);

            // Shares the supplier_id column with FirmId above, so renaming the key column means
            // changing both bindings together.
            BelongsTo<Firm>("supplier_id").BindTo(x => x.Firm);
        }
    }
}
