/*
 * Three outcomes for a single external parameter: updated, missing, read-only.
 */
namespace Torvoza.Galtenix.Classes {
    public enum SingleExternalParamStatus {
        Updated,
        Missing,
        ReadOnly
    }
}
