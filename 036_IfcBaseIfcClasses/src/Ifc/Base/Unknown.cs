/*
 * Carries only an instance id for lookups such as the store's Get<TInstanceType>(Unknown), which
 * reads nothing else; IsLoaded, ObjectStore and Load all throw NotImplementedException.
 */
using System.Data;

namespace Ifc.Base
{
    public class Unknown : IInstance
    {
        public Unknown(long instanceId)
        {
            this.InstanceId = instanceId;
        }

        public bool IsLoaded => throw new System.NotImplementedException();

        public long InstanceId { get; set; }
        public IIfcObjectStore ObjectStore
        {
            get => throw new System.NotImplementedException();
            set => throw new System.NotImplementedException();
        }

        public void Load(DataRow row)
        {
            throw new System.NotImplementedException();
        }
    }
}
