/*
 * Builds the select and select-as SQL text for a given relation alias.
 */
namespace Infrastructure.ORM.Attribute
{
    public interface IContextDbAttributeDefinition
    {
        string GetSelectAttrib(string relationAlias);

        string GetSelectAs(string relationAlias);
    }
}
