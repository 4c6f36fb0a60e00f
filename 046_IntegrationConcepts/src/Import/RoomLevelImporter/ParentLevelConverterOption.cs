/*
 * Pairs a ConverterOption with its display label, both fixed at construction.
 */
namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class ParentLevelConverterOption
    {
        public ParentLevelConverterOption(ConverterOption option, string label)
        {
            Option = option;
            Label = label;
        }

        public ConverterOption Option { get; }
        public string Label { get; }
    }
}
