using Infrastructure.Units;

namespace Domain
{
    /// <summary>
    /// Interface for a field or varable to be mapped into one or more report variables. Controls the number
    /// of columns the report field is span across and how much of the remaining width that is allocated to the
    /// field.  
    /// </summary>
    public interface IReportField
    {
        string Name { get; }
        string XPath { get; }
        bool IsNumberField { get; }
        /// <summary>
        /// Header label to be shown in the report. 
        /// </summary>
        string Label { get; set; }
        /// <summary>
        /// Ignored in favour of the remaining section width when UseRemainingWidth is true.
        /// </summary>
        UnitValue Width { get; set; }

        /// <summary>
        /// The field should span over the remaining amount of Width in the Section. 
        /// </summary>
        bool UseRemainingWidth { get; set; }

        /// <summary>
        /// Returns a separate field so Label and Width can be changed without touching the
        /// original.
        /// </summary>
        IReportField Clone();
    }
}
