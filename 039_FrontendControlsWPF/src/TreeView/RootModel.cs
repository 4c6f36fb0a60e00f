/*
 * Marker object with a private constructor, so Instance is the only value.
 */
namespace Frontend.Controls.WPF.TreeView
{
    public sealed class RootModel
    {
        private RootModel()
        {
        }

        public static readonly RootModel Instance = new RootModel();
    }
}
