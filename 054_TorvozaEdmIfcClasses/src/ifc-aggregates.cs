using Torvoza.Edm;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Express-агрегат, представляющий комплексное число.
    /// </summary>
    public class IfcComplexNumber : EdmAggregate<decimal?>
    {
    }

    /// <summary>
    /// Express-агрегат, представляющий угол в градусах плоском угле с разрешением  1мкс.
    /// </summary>
    public class IfcCompoundPlaneAngleMeasure : EdmAggregate<int?>
    {
    }
}
