/*
 * A two-part identifier with a combined key string.
 */
namespace Integration.Concepts
{
    public interface IIdentifier
    {
        string PartOne { get; }

        string PartTwo { get; }

        string Key { get; }
    }
}
