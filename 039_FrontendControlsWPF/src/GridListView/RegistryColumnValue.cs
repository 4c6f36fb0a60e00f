/*
 * Pairs a column's string id with a width, both set only through the constructor.
 */
namespace Frontend.Controls.WPF.GridListView
{
    public class RegistryColumnValue
    {
        public RegistryColumnValue(string stringId, int width)
        {
            StringId = stringId;
            Width = width;
        }

        public string StringId { get; private set; }

        public int Width { get; private set; }
    }
}
