/*
 * Contact person belonging to a firm, stored in supplier_contact; it carries both the raw FirmId
 * column and the Firm reference resolved from the same supplier_id key. Write access follows the
 * firm rights, not separate contact rights.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class FirmContact : DbParametricItem, IPermissionCheck
    {
        public int Id { get; set; }
        public int FirmId { get; set; }

        public Firm Firm { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CellPhoneNumber { get; set; }
        public string WorkPhoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string EmailAddress { get; set; }
        public string Position { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Joins the non-empty name parts with one space: FirstName "X" and LastName "Y" give "X
        /// Y", only LastName "Y" gives "Y", and both null or empty give an empty string, never
        /// null.
        /// </summary>
        public string FullName
        {
            get
            {
                var hasFirstName = !string.IsNullOrEmpty(FirstName);
                var hasLastName = !string.IsNullOrEmpty(LastName);

                if (hasFirstName && hasLastName)
                {
                    return string.Format("{0} {1}", FirstName, LastName);
                }

                if (hasFirstName)
                {
                    return FirstName;
                }

                if (hasLastName)
                {
                    return LastName;
                }

                return string.Empty;
            }
        }

        public bool IsReadOnly(IUserPermission permission)
        {
            return !permission.FirmRights.HasWritePermission();
        }
    }
}
