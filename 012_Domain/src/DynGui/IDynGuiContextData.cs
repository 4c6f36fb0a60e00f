namespace Domain.DynGui
{
  /// <summary>
  /// The source and optional standard value of a form entry.
  /// </summary>
  public interface IDynGuiContextData
  {
      /// <summary>
      /// Specifies the name of the table or calculation of this entry 
      /// </summary>
      string Source { get;  }

      /// <summary>
      /// When false, the standard values are not meant to be read.
      /// </summary>
      bool HasStdData { get; }

      /// <summary>
      /// Gets the standard value of the entry. Can be null if no value is set or 
      /// if the HasStdData is false.
      /// </summary>
      string StdTextValue { get; }

      /// <summary>
      /// Numeric standard value; null when none is set.
      /// </summary>
      decimal? StdNumericValue { get; }

      /// <summary>
      /// Yes or no standard value; null when none is set.
      /// </summary>
      bool? StdLogicValue { get; }

      string StdHtmlValue { get; }
  }
}
