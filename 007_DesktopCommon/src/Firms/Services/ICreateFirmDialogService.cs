/*
 * Starts creating a firm, returning a bool and the created firm as an out value.
 */
namespace Desktop.Common.Firms.Services
{
	using Domain;
	
	public interface ICreateFirmDialogService
	{
		bool InitiateCreating(out Firm created);
	}
}
