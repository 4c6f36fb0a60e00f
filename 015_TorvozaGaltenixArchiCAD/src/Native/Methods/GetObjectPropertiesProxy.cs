/*
 * Retrieves the property headers that the native add-on reports for objects, as ExternalParameter
 * entries, through the delegate bound in the container; a failed native call throws through
 * ReportError.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GetObjectPropertiesProxy : IDiscoverableNativeMethod, ICanGetObjectProperties
    {
        public IEnumerable<ExternalParameter> GetPropertyHeaders()
        {
            return AddOnDispatcher<IEnumerable<ExternalParameter>>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                IList<ExternalParameter> extProperties;
                var success = Container.Instance.Get<GetObjectPropertiesDelegate>().Invoke(out extProperties, out errDesc);

                return new AddOnDispatcher<IEnumerable<ExternalParameter>>.ResultContainer(success, extProperties, errDesc);
            });
        }
    }
}
