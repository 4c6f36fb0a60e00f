/*
 * Declares a dialog service that creates a contact for a given firm.
 */
using Domain;
using Infrastructure;
using Infrastructure.Data;
using System.Windows;

namespace SYVARO.Firms.Services
{
    public interface ICreateFirmContactDialogService
    {
        /// <summary>
        /// The new contact comes back through the out parameter, and the bool reports the outcome.
        /// </summary>
        bool InitiateCreating(Firm firm, out FirmContact created);
    }
}
