/*
 * Asks the native add-on, through the delegate bound in the container, to create a favorite from
 * the element with the given guid. The native success flag is both the status and the result, so
 * the method returns true or throws from ReportError.
 */
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class CreateFavoriteFromInstanceProxy : IDiscoverableNativeMethod, ICanCreateFavoriteFromInstance
    {
        public bool CreateFavoriteFromInstance(string elemGuid, string favoriteName)
        {
            return AddOnDispatcher<bool>.InvokeCallbackSafely(
                (elem, favorite) =>
            {
                ErrorDescription errDesc;
                var success = Container.Instance.Get<CreateFavoriteFromInstanceDelegate>().Invoke(elem, favorite, out errDesc);

                return new AddOnDispatcher<bool>.ResultContainer(success, success, errDesc);
            }, elemGuid, favoriteName);
        }
    }
}
