namespace Integration.Concepts.Import.RoomLevelImporter
{
    /// <summary>
    /// Selects how parent level values are converted; full number is the only option.
    /// </summary>
    public enum ConverterOption
    {
        ConvertByFullNumber,
        // Other names the callers use for the same option:
        None = ConvertByFullNumber,
        AggregateFunction = ConvertByFullNumber
    }
}
