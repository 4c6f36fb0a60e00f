/*
 * Declares a store of IFC instances with counting, cache clearing and checks, lookups by id, type
 * name or existing instance, and bulk queries taking attribute and condition strings.
 */
namespace Torvoza.Edm
{
    using System.Collections.Generic;

    public interface IIfcObjectStore
    {
        int Count { get; }

        void ClearCache();

        /// <summary>
        /// The new() constraint lets implementations construct the requested type.
        /// </summary>
        TInstanceType Get<TInstanceType>(int instanceID, bool load = false)
            where TInstanceType : IEdmInstance, new();

        IEdmInstance Get(int instanceId, string type, bool load);

        TInstanceType Get<TInstanceType>(EdmUnknown instance)
            where TInstanceType : IEdmInstance;

        TInstanceType Get<TInstanceType>(IEdmInstance instance)
            where TInstanceType : IEdmInstance, new();

        IList<TInstanceType> GetAll<TInstanceType>(
            string attributes = "",
            string condition = "")
            where TInstanceType : IEdmInstance, new();

        /// <summary>
        /// Parameters default to null, unlike GetAll's empty strings, and no parameterless
        /// constructor is required.
        /// </summary>
        IList<TInstanceType> GetAllWithSubtypes<TInstanceType>(
            string type = null,
            string attributes = null,
            string condition = null)
            where TInstanceType : IEdmInstance;

        bool IsCached(IEdmInstance instance);
    }
}
