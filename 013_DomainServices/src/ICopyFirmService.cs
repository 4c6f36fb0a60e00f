/*
 * Copies a firm, returning success as a bool and the copy through an out parameter.
 */
namespace Domain.Services
{
    public interface ICopyFirmService
    {
        bool CopyFirm(Firm firm, out Firm copiedFirm);
    }
}
