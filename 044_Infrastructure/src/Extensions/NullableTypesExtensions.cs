/*
 * A null bool? counts as false.
 */
namespace Infrastructure.Extensions
{
    public static class NullableTypesExtensions
    {
        public static bool ToBool(this bool? input)
        {
            return input.HasValue && (bool)input;
        }
    }
}
