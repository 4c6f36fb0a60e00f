/*
 * Adds a quantity and a fixed-width text rendering to the read-only external item contract.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Languages;
using Integration.Concepts;
using Integration.Concepts.Model;
using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IGroupOfInstancesByParameters : IReadOnlyExternalItem
    {
        int Quantity { get; }
        /// <summary>
        /// The rendering takes one int per attribute definition, plus separate sizes for the count
        /// and label cells; padString defaults to false.
        /// </summary>
        string AsString(IDictionary<IExternalAttributeDefinition, int> attributeCells, int countCellSize, int labelCellSize, bool padString = false);
    }
}
