/*
 * Holds the id, description and count for the modelled side of a row. IsEmpty needs both strings
 * to be exactly empty, not null, and the count to be zero.
 */
using System.Windows.Controls;
using Infrastructure.Extensions;

namespace Galtenix.Components.UI.Views.Mapping
{
    public abstract class ModelledBase
    {
        protected ModelledBase(string id, string description, int count)
        {
            Id = id;
            Description = description;
            Count = count;
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public int Count { get; set; }

        public bool IsEmpty { get { return Id == string.Empty && Description == string.Empty && Count == 0; } }

    }
}
