/*
 * StartProgress takes a number of steps, and Step reports a single step.
 */
namespace Infrastructure
{
    public interface IProgressNotifier
    {
        void StartProgress(int numberOfSteps);

        void Step();
    }
}
