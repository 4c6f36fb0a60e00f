/*
 * Decides by file name whether an assembly file should be included.
 */
namespace Infrastructure.Framework.Execution
{
    public interface IAssemblyFilters
    {
        bool ShouldInclude(string filename);
    }
}
