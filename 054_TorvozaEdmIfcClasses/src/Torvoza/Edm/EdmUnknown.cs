/*
 * Holds only an instance id; the object store resolves its real class, and LoadValues throws.
 */
using System;
using System.Data;

namespace Torvoza.Edm
{
    public class EdmUnknown : EdmInstance
    {
        public EdmUnknown(int instanceId)
        {
            InstanceId = instanceId;
        }

        protected override void LoadValues(DataRow row)
        {
            throw new NotImplementedException();
        }
    }
}
