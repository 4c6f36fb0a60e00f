/*
 * Shows content through one output method and returns a bool outcome.
 */
namespace Infrastructure.Integration.ExceptionHandling
{
    public interface IOutputMethod
    {
        bool Show(Content content);
    }
}
