using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts
{
    /// <summary>
    /// Writes or removes the key data that links a Galtenix item to an external item.
    /// </summary>
    public interface ICanWriteKeyData<in TItem>
    {
        /// <summary>
        /// The duplicate lists are optional and default to null.
        /// </summary>
        bool WriteKeyData(TItem galtenixItem, IExternalItem externalItem, IEnumerable<TItem> duplicateDbItems = null, IEnumerable<IExternalItem> duplicateExternalItems = null);

        /// <summary>
        /// The updateGaltenix flag controls whether the Galtenix side is changed as well.
        /// </summary>
        void Unlink(TItem galtenixItem, IExternalItem externalItem, bool updateGaltenix);
    }
}
