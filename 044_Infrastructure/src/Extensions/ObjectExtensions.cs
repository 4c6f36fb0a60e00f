using System.Linq;

namespace Infrastructure.Extensions {
    public static class ObjectExtensions {
        public static bool In<T>(this T obj, params T[] args)
        {
            // Uses default equality for T. Calling with no args gives false.
            return args.Contains(obj);
        }
    }
}
