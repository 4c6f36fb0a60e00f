/*
 * Callback that receives the IConfigure once configuration is done.
 */
namespace Infrastructure.Framework.Configuration
{
    public interface IWantToKnowWhenConfigurationIsDone
    {
        void Configured(IConfigure configure);
    }
}
