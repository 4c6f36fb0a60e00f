/*
 * Deletes a favorite by name through the native delegate from the container; a false native result
 * throws via ReportError, so a normal return is always true.
 */
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class DeleteFavoriteProxy : IDiscoverableNativeMethod, ICanDeleteFavorite
    {
        public bool DeleteFavorite(string name)
        {
            return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<DeleteFavoriteDelegate>().Invoke(name, out errDesc);

                return new AddOnDispatcher<bool>.ResultContainer(success, success, errDesc);
            });
        }
    }
}
