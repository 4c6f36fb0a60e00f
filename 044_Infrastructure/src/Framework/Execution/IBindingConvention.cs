/*
 * Convention that reports whether it can bind a service type, and binds it.
 */
namespace Infrastructure.Framework.Execution
{
    public interface IBindingConvention
    {
        bool CanResolve(IContainerBinding container, System.Type service);

        void Resolve(IContainerBinding container, System.Type service);
    }
}
