namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The colour an occurrence row is shown in (ArticleOccurrence.StatusColor): grey read-only, red
	/// unsaved or deleted, orange derived or swapped, black otherwise.
	/// </summary>
	public enum OccurrenceStatusColor
	{
		Black,
		Grey,
		Red,
		Orange
	}
}
