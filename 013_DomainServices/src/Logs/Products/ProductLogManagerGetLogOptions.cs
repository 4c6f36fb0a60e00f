/*
 * Flags that choose which product log parts ProductLogManager queries; GetAll selects both.
 */
namespace Domain.Services.Logs.Products
{
    public class ProductLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
    }
}
