/*
 * Firm entity stored in the supplier relation through FirmMapper, with an optional parent firm and
 * a list of contacts. IsReadOnly makes a firm editable only when the user's firm rights grant
 * write permission; FirmContact applies the same rule.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
    public class Firm : DbParametricItem, IPermissionCheck
    {
        public int Id { get; set; }
        public string BusinessType { get; set; }
        public string Country { get; set; }
        public string EmailAddress { get; set; }
        public string FaxNumber1 { get; set; }
        public string FaxNumber2 { get; set; }
        public string Homepage { get; set; }
        public string PostalAddress { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public string StreetAddress { get; set; }
        public string OrganizationNumber { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }

        /// <summary>
        /// Loaded through the parent_id link in FirmMapper, which points to another row of the same
        /// supplier relation.
        /// </summary>
        public Firm ParentFirm { get; set; }

        public IList<FirmContact> Contacts { get; set; }
        public bool IsReadOnly(IUserPermission permission)
        {
            return !permission.FirmRights.HasWritePermission();
        }
    }
}
