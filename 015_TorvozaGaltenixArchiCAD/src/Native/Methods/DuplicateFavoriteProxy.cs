/*
 * Copies the favorite called name under newName through the native delegate; a failed call throws
 * from ReportError, so the method returns true or throws.
 */
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class DuplicateFavoriteProxy : IDiscoverableNativeMethod, ICanDuplicateFavorite
    {
        public bool DuplicateFavorite(string name, string newName)
        {
            return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<DuplicateFavoriteDelegate>().Invoke(name, newName, out errDesc);

                return new AddOnDispatcher<bool>.ResultContainer(success, success, errDesc);
            });
        }
    }
}
