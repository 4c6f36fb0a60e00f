/*
 * Progress notifier that also accepts a text message through Notify.
 */
namespace Infrastructure
{
    public interface IMessageProgressNotifier : IProgressNotifier
    {
        void Notify(string message);
    }
}
