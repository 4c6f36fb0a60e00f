/*
 * Implemented by types that adjust settings through the IConfigure passed to Configure.
 */
namespace Infrastructure.Framework.Configuration
{
    public interface ICanConfigure
    {
        void Configure(IConfigure configure);
    }
}
