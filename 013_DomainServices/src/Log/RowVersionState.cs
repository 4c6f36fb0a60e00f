/*
 * Marks a row version as new, updated or deleted.
 */
namespace Domain.Services.Log
{
	internal enum RowVersionState
	{
		New,
		Update,
		Delete
	}
}
