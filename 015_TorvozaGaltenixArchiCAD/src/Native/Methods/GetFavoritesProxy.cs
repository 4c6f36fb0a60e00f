/*
 * Reads the favorites list from the native add-on and exposes the list it fills as an IEnumerable;
 * a failed native call throws from ReportError instead of returning an empty sequence.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GetFavoritesProxy : IDiscoverableNativeMethod, ICanGetFavorites
    {
        public IEnumerable<ACFavorite> GetFavorites()
        {
            return AddOnDispatcher<IEnumerable<ACFavorite>>.InvokeCallbackSafely(() =>
            {
                IList<ACFavorite> favorites;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<GetFavoritesDelegate>().Invoke(out favorites, out errDesc);

                return new AddOnDispatcher<IEnumerable<ACFavorite>>.ResultContainer(success, favorites, errDesc);
            });
        }
    }
}
