using System.Windows.Controls;
using Desktop.Common.Property.Model;

namespace Desktop.Common.DynGui
{
    /// <summary>
    /// A group drawn by its own view (e.g. a custom editor in a property dialog); it has no
    /// elements of the form.
    /// </summary>
    public class CustomGroupViewModel : AbstractGroupViewModel
    {
        private readonly ICustomElementGroup group;

        public CustomGroupViewModel(ICustomElementGroup group) : base(group)
        {
            this.group = group;
        }

        protected override void DrawContent(Panel panel)
        {
            panel.Children.Add(group.View);
        }
    }
}
