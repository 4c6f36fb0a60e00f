/*
 * Lists the zone properties the native add-on exposes, as ExternalParameter entries, through the
 * delegate bound in the container; when the native call fails, ReportError throws instead of
 * returning a list.
 */
using Frontend.Infrastructure.DI;
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GetZonePropertiesProxy : ICanGetZoneProperties, IDiscoverableNativeMethod
    {
        public IEnumerable<ExternalParameter> GetZoneProperties()
        {
            return AddOnDispatcher<IEnumerable<ExternalParameter>>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                IList<ExternalParameter> props;
                var success = Container.Instance.Get<GetZonePropertiesDelegate>().Invoke(out props, out errDesc);

                return new AddOnDispatcher<IEnumerable<ExternalParameter>>.ResultContainer(success, props, errDesc);
            });
        }
    }
}
