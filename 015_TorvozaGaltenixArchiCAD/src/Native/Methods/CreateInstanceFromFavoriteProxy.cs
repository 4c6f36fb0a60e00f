/*
 * Asks the native add-on to place an instance of a named favorite, passing a zone guid and a
 * prompt string, and returns the new element's guid through instanceGuid.
 */
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class CreateInstanceFromFavoriteProxy : IDiscoverableNativeMethod, ICanCreateInstanceFromFavorite
    {
        public bool CreateInstanceFromFavorite(string favoriteName, string zoneGuid, string promptString, out string instanceGuid)
        {
            instanceGuid = AddOnDispatcher<string>.InvokeCallbackSafely(() =>
            {
                string elemGuid = string.Empty;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<CreateInstanceFromFavoriteDelegate>().Invoke(favoriteName, zoneGuid, promptString, out elemGuid, out errDesc);

                return new AddOnDispatcher<string>.ResultContainer(success, elemGuid, errDesc);
            });
            // A failed native call has already thrown, so this only reports whether the returned
            // guid is non-empty.
            return !string.IsNullOrEmpty(instanceGuid);
        }
    }
}
