using Domain;
using Infrastructure.Syntax;
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Import
{
	/// <summary>
	/// Serves items from a planned model.
    /// Provides client with api and functionality to re-fetch items from the planned model. 
	/// </summary>
	public interface IOccurrencesManager
    {
        /// <summary>
        /// Queries planned model for an item given.
        /// </summary>
        Occurrence GetByID(PlannedOccurrenceId internalId);

		/// <summary>
		/// Given a collection of planned model items returns
        /// another collection of ids where each item
        /// becomes corresponding internal id.
        /// 
        /// Use to form a correspondence between this and other
        /// collections.
		/// </summary>
        IEnumerable<KeyValuePair<int, PlannedOccurrenceId>> RefetchItems(
			IEnumerable<Occurrence> externalItems);

        /// <summary>
        /// Unconditionally reloads an item given from a planned model.
        /// Useful when there's an up-to-date copy of an item (equal by PK to "occurrence"
        /// argument value) that is known by client to be stored in planned model.
        /// </summary>
        Result<Occurrence> Reload(Occurrence occurrence);

    }
}
