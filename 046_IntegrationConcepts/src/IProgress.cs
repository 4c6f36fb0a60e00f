/*
 * Reports progress with a settable position and a start-to-end range with a unit size. It also
 * accepts text updates and increments.
 */
namespace Integration.Concepts
{
    public interface IProgress
    {
        int Position { get; set; }

        void Initialize(int start, int to, int unitSize);

        void AdvanceAndProgress(string text);

        void AppendProgress(string text);

        void IncrementProgressBy(int diff);
    }
}
