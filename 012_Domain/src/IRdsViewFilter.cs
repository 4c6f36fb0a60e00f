/*
 * A view filter that is flagged as default view, user view, or neither.
 */
namespace Domain
{
    public interface IRdsViewFilter : IViewFilter
    {
        bool DefaultView { get; }
        bool UserView { get; }
    }
}
