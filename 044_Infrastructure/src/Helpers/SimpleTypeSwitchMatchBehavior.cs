/*
 * Match modes for a type switch; AllMustMatch is an alias equal to Implements.
 */
namespace Infrastructure.Helpers
{
    public enum SimpleTypeSwitchMatchBehavior
    {
        Normal,
        Implements,
        AllMustMatch = Implements
    }
}
