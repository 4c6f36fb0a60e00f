using System.Linq;
using Desktop.Common.Perspective;
using SYVARO.MainWindow.Layout;
using Xunit;

namespace Galtenix.Tests.Syvaro
{
    public class MidafenWindowTests
    {
        // ProjectWindow's Midafen entries (documents, companies, systems) open 062's window, whose
        // perspective buttons each take their perspective's default layout from the layout manager:
        // one missing and the window can't be built.
        [Fact]
        public void Each_perspective_the_window_offers_has_a_default_layout()
        {
            var layouts = new LayoutManager().Layouts;

            foreach (var perspective in new[] { PerspectiveTypes.Articles, PerspectiveTypes.Systems, PerspectiveTypes.Documents, PerspectiveTypes.Firms })
            {
                Assert.Single(layouts, l => l.ForPerspective == perspective && l.IsDefaultForType);
            }
        }
    }
}
