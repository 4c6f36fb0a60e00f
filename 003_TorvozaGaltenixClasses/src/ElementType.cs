/*
 * Names two element kinds, Instance_Only and Type_Only, with no other members.
 */
namespace Torvoza.Galtenix.Classes {
    public enum ElementType { Instance_Only, Type_Only }
}
