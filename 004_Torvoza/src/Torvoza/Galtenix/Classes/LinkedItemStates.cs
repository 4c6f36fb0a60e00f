/*
 * Possible link states of an item, grouped by blank lines: linked, only on one side, not linked,
 * invalid key, duplicate, and key parameter not defined.
 */
namespace Torvoza.Galtenix.Classes {
    public enum LinkedItemStates {
        Linked,
        LinkedOneToMany,
        OnlyGaltenix,
        OnlyExternal,

        NotLinkedGaltenix,
        NotLinkedExternal,

        InvalidKeyGaltenix,
        InvalidKeyExternal,

        DuplicateExternal,
        DuplicateGaltenix,

        ExternalKeyParamNotDefined
    }
}
