/*
 * Copies a firm and all of its contacts into new records. The copy gets a numbered name and an
 * empty organization number. CopyFirm first builds and saves the firm copy. It then loads the
 * original firm's contacts by its Id, points a copy of each contact at the new firm and saves it.
 * GetCopyName looks up existing firms to choose the next free copy number. The bool returned is
 * the result of saving the firm only.
 */
using System;
using System.Text.RegularExpressions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services
{
    public class CopyFirmService : ICopyFirmService
    {
        private readonly IDbItemPersister<Firm> firmPersister;

        private readonly IDbItemPersister<FirmContact> firmContactPersister;

        private readonly IDbItemBuilder<FirmContact> firmContactBuilder;

        private readonly IDbItemBuilder<Firm> firmBuilder;

        public CopyFirmService(IDbItemPersister<Firm> firmPersister, IDbItemBuilder<FirmContact> firmContactBuilder,
                               IDbItemPersister<FirmContact> firmContactPersister, IDbItemBuilder<Firm> firmBuilder)
        {
            this.firmPersister = firmPersister;
            this.firmContactBuilder = firmContactBuilder;
            this.firmContactPersister = firmContactPersister;
            this.firmBuilder = firmBuilder;
        }

        /// <summary>
        /// Contacts are saved only after the copied firm has been saved, and each one references
        /// that copy. The original firm's Id drives the contact lookup, so the source firm's own
        /// contacts are never changed.
        /// </summary>
        public bool CopyFirm(Firm firm, out Firm copiedFirm)
        {
            copiedFirm = GetFirmCopy(firm);
            copiedFirm.Name = GetCopyName(copiedFirm.Name);
            // The organization number is cleared on the copy even though GetFirmCopy copied it
            // across.
            copiedFirm.OrganizationNumber = null;
            var originalFirmId = firm.Id;
            var copied = firmPersister.Save(copiedFirm);

            var firmContactFilter = DbFilter.For<FirmContact>(f => f.Where(c => c.Firm.Id)
                                                  .IsEqualTo(originalFirmId));
            var contacts = firmContactBuilder.GetItems(firmContactFilter);
            foreach (var contact in contacts)
            {
                var copiedFirmContact = GetFirmContactCopy(contact);
                // Only the listed contact fields are carried over. The new contact gets the copied
                // firm instead of the original one.
                copiedFirmContact.Firm = copiedFirm;
                firmContactPersister.Save(copiedFirmContact);
            }

            return copied;
        }

        /// <summary>
        /// Removes a trailing " (n)" suffix, finds the highest n already used for that base name,
        /// and returns the base name with n+1. For example, "Acme (2)" gives base "Acme". If the
        /// firms "Acme (1)" and "Acme (3)" exist, the result is "Acme (4)". If no numbered firm
        /// exists, the result is "Acme (1)".
        /// </summary>
        private string GetCopyName(string copiedFirmName)
        {
            string firmNameWithoutNumber;
            var copyNumber = 0;
            // The name group is greedy, so for "A (1) (2)" the base becomes "A (1)". The pattern
            // is not anchored, so the suffix may sit anywhere in the name.
            var pattern = new Regex(@"(?<firmname>.+) \((?<number>\d+)\)");
            var match = pattern.Match(copiedFirmName);

            if (!match.Success)
            {
                firmNameWithoutNumber = copiedFirmName;
            }
            else
            {
                firmNameWithoutNumber = match.Groups["firmname"].Value;
            }


            // The database filter only narrows the candidates to names containing the base. The
            // regex below picks out the numbered ones.
            var firmFilter = DbFilter.For<Firm>(f => f.Where(c => c.Name)
                .Contains(firmNameWithoutNumber));

            var firms = firmBuilder.GetItems(firmFilter);
            // Escaping the base name keeps characters such as "." or "(" in a firm name from being
            // read as regex syntax.
            var copyNumberRegEx = new Regex(Regex.Escape(firmNameWithoutNumber) + @" \((?<number>\d+)\)");
            foreach (var firm in firms)
            {
                var fb = copyNumberRegEx.Match(firm.Name);
                if (fb.Success)
                {
                    var matchCopy = Convert.ToInt32(fb.Groups["number"].Value);
                    if (copyNumber < matchCopy)
                        copyNumber = matchCopy;
                }
            }

            // copyNumber stays 0 when no match was found, so the first copy is numbered 1.
            var txt = $"{firmNameWithoutNumber} ({copyNumber + 1})";
            return txt;
        }

        private Firm GetFirmCopy(Firm original)
        {
            var firm = new Firm()
            {
                BusinessType = original.BusinessType,
                Country = original.Country,
                EmailAddress = original.EmailAddress,
                FaxNumber1 = original.FaxNumber1,
                FaxNumber2 = original.FaxNumber2,
                Homepage = original.Homepage,
                Name = original.Name,
                Note = original.Note,
                OrganizationNumber = original.OrganizationNumber,
                ParentFirm = original.ParentFirm,
                PhoneNumber1 = original.PhoneNumber1,
                PhoneNumber2 = original.PhoneNumber2,
                PostalAddress = original.PostalAddress,
                StreetAddress = original.StreetAddress
            };
            return firm;
        }

        private FirmContact GetFirmContactCopy(FirmContact original)
        {
            var firmcontact = new FirmContact
            {
                CellPhoneNumber = original.CellPhoneNumber,
                EmailAddress = original.EmailAddress,
                FaxNumber = original.FaxNumber,
                FirstName = original.FirstName,
                LastName = original.LastName,
                Note = original.Note,
                Position = original.Position,
                WorkPhoneNumber = original.WorkPhoneNumber,
            };
            return firmcontact;
        }
    }
}
