namespace Desktop.Common.Dialogs.Product
{
    using System.Collections.Generic;
    using Domain;

	/// <summary>
	/// This service is responsible for assigning a Product to Rooms.
	/// It opens the dialog which reflects what is happening, allows the user to choose detailed options about the assignments ,
	/// it implements the part that is not dependent on the operating system (like the command) and abstracts the OS specifics (like dialogs),
	/// it is the key into this functionality.
	/// Making this a service enforces
	/// a single implementation for all commands and sections anyhow needing to Assign products to occurrences,
	/// it is stateless so we can recreate it whenever we want.
	/// </summary>
	public interface IAssignProduct
	{
		/// <summary>
		/// Perform assignment of the <param name="product"></param> to underlying occurrences.
		/// <paramref name="product"/> indicates the product to be assigned as the only product.
		/// </summary>
		IAssignProductResult Assign(IProduct product);
	}

	/// <summary>
	/// Result of executing a product assignment.
	/// </summary>
	public interface IAssignProductResult
	{
		/// <summary>
		/// <b>true</b> indicates that assignment operation was successful.
		/// </summary>
		bool IsSuccessfull { get; }

		/// <summary>
		/// <see cref="IEnumerable{T}"/> of <b>int</b> representing the id's of the occurrences that were assigned.
		/// </summary>
		IEnumerable<int> AffectedOccurrenceIds { get; }
	}
}
