/*
 * Doubles an integer by adding it to itself and exposes a constant error text.
 */
namespace SybeTra
{
    public class Sample
    {
        public int Double(int value)
        {
            return value + value;
        }

        public string Error
        {
            get
            {
                return "This is the error";
            }
        }
    }
}
