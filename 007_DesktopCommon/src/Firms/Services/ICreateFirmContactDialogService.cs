/*
 * Starts creating a contact for a firm, returning a bool and the created contact as an out value.
 */
namespace Desktop.Common.Firms.Services
{
	using Domain;

    public interface ICreateFirmContactDialogService
	{
		bool InitiateCreating(Firm firm, out FirmContact created);
	}
}
