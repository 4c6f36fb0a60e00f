/*
 * Named filter that decides which dynamic GUI elements a view includes.
 */
namespace Infrastructure.DynGUI
{
    public interface IViewFilter
    {
        string Name { get; }

        bool IncludeElement(IDynGuiElement element);
    }
}
