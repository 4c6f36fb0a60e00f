using Integration.Concepts.Model;

namespace Integration.Concepts.Syncing
{
    /// <summary>
    /// An object capable of maintaining a link between a galtenix item and the model.
    /// </summary>
    /// <remarks>
    /// This kind of object is recommended for applications that need to store a link
    /// between one of the objects in galtenix (or any other application) and an element
    /// in the model. 
    /// </remarks>
    public interface ILinkManager
    {
        /// <summary>
        /// Writes pertinent key data about the galtenix item in the model. The data should be sufficient 
        /// to identify it once this program has shut down.
        /// </summary>
        /// <param name="galtenixItem">The galtenix item to write the data about.</param>
        /// <param name="externalItem">The external item to store the key data within.</param>
        /// <returns>True  if the data is written successfully, otherwise throws an exception.</returns>
        bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem);
    }
}
