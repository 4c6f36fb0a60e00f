/*
 * Adds an occurrence with a quantity, for an article given either as an object or by its id.
 */
namespace Domain.Services.Occurrences
{
	public interface ICreateOccurrenceService
	{
		Occurrence AddOccurrence(Article article, int quantity);
		Occurrence AddOccurrence(int articleId, int quantity);
	}
}
