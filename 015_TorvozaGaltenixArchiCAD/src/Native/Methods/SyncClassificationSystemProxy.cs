/*
 * Sends a named classification system and its classifications to the native add-on for syncing,
 * through the two-argument dispatcher overload; a false native result throws, so the method
 * returns true or throws.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class SyncClassificationSystemProxy : IDiscoverableNativeMethod, ICanSyncClassificationSystem
    {
        public bool SyncClassificationSystem(string systemName, IList<ACClassification> galteNixClassifications)
        {
            return AddOnDispatcher<bool>.InvokeCallbackSafely((sysName, classifications) =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<SyncClassificationSystemDelegate>().Invoke(sysName, classifications, out errDesc);

                return new AddOnDispatcher<bool>.ResultContainer(success, success, errDesc);
            }, systemName, galteNixClassifications);
        }
    }
}
