/*
 * Marks an object carrying a readable and settable IsDirty flag.
 */
namespace Domain
{
	public interface ISaveable
	{
		bool IsDirty
		{
			get;
			set;
		}

	}
}
