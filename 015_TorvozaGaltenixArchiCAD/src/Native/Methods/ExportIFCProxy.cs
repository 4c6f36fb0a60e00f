/*
 * Triggers a native IFC export and returns the resulting file path through ifcFilePath; a failed
 * native call throws from ReportError instead.
 */
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class ExportIFCProxy : ICanExportIFC, IDiscoverableNativeMethod
    {
        public bool ExportIFC(out string ifcFilePath)
        {
            ifcFilePath = AddOnDispatcher<string>.InvokeCallbackSafely(() =>
            {
                string itemGuid;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<ExportIFCDelegate>().Invoke(out itemGuid, out errDesc);

                return new AddOnDispatcher<string>.ResultContainer(success, itemGuid, errDesc);
            });

            // Returns false only when the native side gave back the empty string.
            return ifcFilePath != string.Empty;
        }
    }
}
