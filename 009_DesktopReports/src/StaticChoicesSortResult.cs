namespace Desktop.Reports
{
  using System.Collections.Generic;

  /// <summary>
  /// Value container for the result of SortStaticChoices
  /// </summary>
  public class StaticChoicesSortResult
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="StaticChoicesSortResult"/> class.
    /// </summary>
    public StaticChoicesSortResult()
    {
      // All three dictionaries are created up front, so consumers can read them without null
      // checks even when nothing was sorted.
      this.StaticFieldsWithGui = new Dictionary<string, FieldValue>();
      this.StaticFieldsWithoutGui = new Dictionary<string, string>();
      this.StaticFieldsForMultiValue = new Dictionary<string, string>();
    }

    /// <summary>
    /// Gets the static fields with gui.
    /// </summary>
    /// <value>
    /// The static fields with gui.
    /// </value>
    public Dictionary<string, FieldValue> StaticFieldsWithGui { get; }

    /// <summary>
    /// Gets the static fields without gui.
    /// </summary>
    /// <value>
    /// The static fields without gui.
    /// </value>
    public Dictionary<string, string> StaticFieldsWithoutGui { get; }

    /// <summary>
    /// Gets the static options that relates to Multivalue fields (second field)
    /// </summary>
    /// <value>
    /// The static fields which can't be fetched from flag, because it is a second combobox in a MultiValueViewModel
    /// </value>
    public Dictionary<string, string> StaticFieldsForMultiValue { get; }
  }
}
