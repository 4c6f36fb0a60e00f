/*
 * Writes property values to a named favorite through the native add-on and returns the defined
 * entries of the list it hands back.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class SetFavoritePropertiesProxy : IDiscoverableNativeMethod, ICanSetFavoriteProperties
    {
        public IEnumerable<ACPropertyValue> SetFavoriteProperties(string favoriteName, IList<ACPropertyValue> propertiesToSet)
        {
            return AddOnDispatcher<IEnumerable<ACPropertyValue>>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<SetFavoritePropertiesDelegate>().Invoke(favoriteName, out propertiesToSet, out errDesc);

                // The native call replaces propertiesToSet through out; the IsDefined filter runs
                // lazily, each time the returned sequence is enumerated.
                return new AddOnDispatcher<IEnumerable<ACPropertyValue>>.ResultContainer(success, propertiesToSet.Where(x => x.IsDefined), errDesc);
            });
        }
    }
}
