/*
 * Sets up default conventions through a parameterless Initialize call.
 */
namespace Infrastructure.Framework.Defaults
{
    public interface IDefaultConventions
    {
        void Initialize();
    }
}
