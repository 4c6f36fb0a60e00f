using System;

namespace Infrastructure.Notification
{
    /// <summary>
    /// Reports the owner type of a target.
    /// </summary>
    public interface ISupportDirectTargeting
    {
        /// <summary>
        /// The type of the Writing instance 
        /// </summary>
        /// <returns>The type of the owner.</returns>
        /// <remarks>Make this public in derived classes that use StrongReferences to ensure garbage can be collected</remarks>
        Type GetOwnerType();
    }
}
