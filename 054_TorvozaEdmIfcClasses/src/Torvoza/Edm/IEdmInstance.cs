/*
 * What the store needs from each object: id, owner, load state and row loading.
 */
using System.Data;

namespace Torvoza.Edm
{
    public interface IEdmInstance
    {
        bool IsLoaded { get; }

        int InstanceId { get; set; }

        IfcObjectStore ObjectStore { get; set; }

        void Load(DataRow row);
    }
}
