namespace Torvoza.Galtenix.Revit.Cloud
{
    /// <summary>
    /// Wraps values as "galtenix#...#galtenix" so they stand apart from other text in the model.
    /// </summary>
    public class ValueMasker
    {
        public string Mask(object value)
        {
            return string.Format("galtenix#{0}#galtenix", value);
        }

        public string Mask(object value1, object value2)
        {
            return string.Format("galtenix#{0}#{1}#galtenix", value1, value2);
        }
    }
}
