/*
 * One filter entry: a flag, group and group element number under a filter name.
 */
namespace Domain
{
    public interface IViewFilterElement
    {
        string FilterName { get; }
        string FlagNumber { get; }
        string GroupNumber { get; }
        string GroupElementNumber { get; }
        bool EqualsViewFilter(IViewFilterElement element);
    }
}
