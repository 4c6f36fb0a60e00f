/*
 * Shows the given content; the bool reports the outcome.
 */
namespace Infrastructure.Integration.ExceptionHandling
{
    public interface IOutputMethod
    {
        bool Show(Content content);
    }
}
