/*
 * Looks up one occurrence by its id or by its number, both passed as strings.
 */
namespace Domain.Services
{
    public interface IGetOccurrenceService
    {
        Occurrence GetByOccurrenceId(string occurrenceId);

        Occurrence GetByOccurrenceNumber(string number);
    }
}
