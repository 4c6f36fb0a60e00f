/*
 * Applies parameter values to a named favorite through the native add-on and returns the values it
 * reports back, keeping only those marked IsDefined.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class SetFavoriteParamsProxy : IDiscoverableNativeMethod, ICanSetFavoriteParams
    {
        public IEnumerable<ParameterValue> SetFavoriteParams(string favoriteName, IList<ParameterValue> paramsToSet)
        {
            return AddOnDispatcher<IEnumerable<ParameterValue>>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<SetFavoriteParamsDelegate>().Invoke(favoriteName, out paramsToSet, out errDesc);

                // The native call overwrites paramsToSet through out; Where filters it lazily, at
                // the time the result is enumerated.
                return new AddOnDispatcher<IEnumerable<ParameterValue>>.ResultContainer(success, paramsToSet.Where(x => x.IsDefined), errDesc);
            });
        }
    }
}
