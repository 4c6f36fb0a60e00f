using Infrastructure.Helpers;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.GridListView.ColumnValueExtractors
{
    /// <summary>
    /// Returns column value for instance via Reflection (where Reflection usage is hidden away for loading the target method - which defaults to an attribute "Get").
    /// </summary>
    /// <example>
    /// Two methods below are the same - how reflection is hidden away from you - and just the name of the method is what is considered important
    /// 
    ///  var obj = new MyObj();
    ///  var reflectionExtractor = new ReflectionValueExtractor();
    ///  var returnValue1 = reflectionExtractor.GetValue(obj, "Get"); //this calls reflection to load the target obj method named "Get"
    /// 
    ///  var funExtractor = new FunctionValueExtractor();
    ///  var returnValue2 = funExtractor.GetValue(obj, () => obj.Get()); //makes method call normally since you are referencing the actual method
    /// </example>
    public class ReflectionValueExtractor : IColumnValueExtractor
    {
        /// <summary>
        /// Gets the value by loading the method by runtime reflection since doesn't know it at compile time - this method hides that.
        /// </summary>
        /// <param name="object">The object that holds the method - usually the column data item</param>
        /// <param name="methodName">method name to get</param>
        /// <param name="parameter"></param>
        /// <returns>The value returned from the target method - or null if the target method was not found</returns>
        public object GetValue(object @object, string methodName, object parameter)
        {
            // The method is found by name at run time against the object's actual type, so a
            // misspelled name only shows up when a value is extracted. The parameter is passed
            // through to that method unchanged.
            return ReflectionHelper.InvokeMethod<object>(@object, methodName, parameter);
        }
    }
}
