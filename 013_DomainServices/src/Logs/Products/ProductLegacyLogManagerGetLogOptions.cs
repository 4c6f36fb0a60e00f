namespace Domain.Services.Logs.Products
{
    /// <summary>
    /// Tells what data to load from database
    /// </summary>
    public class ProductLegacyLogManagerGetLogOptions
    {
        /// <summary>
        /// Equal to GetCore,GetDynGui = true
        /// </summary>
        public bool GetAll { get; set; }
        /// <summary>
        /// Is GetCore set?
        /// </summary>
        public bool GetCore { get; set; }
        /// <summary>
        /// Is GetDynGui set?
        /// </summary>
        public bool GetDynGui { get; set; }
    }
}
