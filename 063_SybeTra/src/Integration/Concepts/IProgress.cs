/*
 * Contract for a progress reporter: Initialize takes start, end and unit size, and the other
 * members move Position or add text.
 */
namespace SybeTra.Integration.Concepts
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
