using Infrastructure.ORM;

namespace Torvoza.Galtenix.Services.Domain
{
    /// <summary>
    /// Encapsulates possible errors and resulting data passed on by Excel services
    /// </summary>
    public class ExcelServiceResult
    {
        #region Constructors

        /// <summary>
        /// Success result: CellId and ErrorMessage stay null.
        /// </summary>
        public ExcelServiceResult(bool itemChanged)
        {
            ItemChanged = itemChanged;
        }

        /// <summary>
        /// Create a failure result
        /// </summary>
        public ExcelServiceResult(string errorMessage) : this(null, errorMessage)
        {
        }

        /// <summary>
        /// Create a failure result
        /// </summary>
        public ExcelServiceResult(string cellId, string errorMessage)
        {
            // A failure never reports a change. A null cellId means the error is not tied to any
            // cell.
            ItemChanged = false;
            CellId = cellId;
            ErrorMessage = errorMessage;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Excel sheet id
        /// </summary>
        public string CellId { get; }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Stores if the item was changed
        /// </summary>
        public bool ItemChanged { get; }

        /// <summary>
        /// If a new item was imported into the database
        /// </summary>
        public DbParametricItem ImportedItem { get; set; }

        #endregion
    }

    /// <summary>
    /// Same result shape as ExcelServiceResult, but for occurrence updates; ErrorMessage is
    /// non-null only on failure.
    /// </summary>
    public class OccurrenceServiceResult
    {
        #region Constructors

        /// <summary>
        /// Create a failure result
        /// </summary>
        public OccurrenceServiceResult(string errorMessage) : this(null, errorMessage)
        {
        }

        /// <summary>
        /// Create a failure result
        /// </summary>
        public OccurrenceServiceResult(string cellId, string errorMessage)
        {
            OccurrenceChanged = false;
            CellId = cellId;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Create a succesful result
        /// </summary>
        public OccurrenceServiceResult(bool occurrenceChanged) => OccurrenceChanged = occurrenceChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Excel sheet id
        /// </summary>
        public string CellId { get; }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Indicates whether data was actually updated into Occurrence
        /// </summary>
        public bool OccurrenceChanged { get; }

        #endregion
    }
}
