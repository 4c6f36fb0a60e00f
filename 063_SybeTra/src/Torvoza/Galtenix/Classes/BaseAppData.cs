/*
 * Holds no data or behaviour; its only member is an empty parameterless constructor.
 */
using SybeTra.Torvoza.Galtenix.Classes;
using SybeTra.Torvoza.Galtenix.Library;

namespace SybeTra.Torvoza.Galtenix.Classes {
    public class BaseAppData {
        public BaseAppData() {
        }
    }
}
