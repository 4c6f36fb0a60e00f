using System;
using System.Collections.Generic;
using System.Linq;

namespace SYVARO.Products.Services
{
    /// <summary>
    /// Each option pairs the text shown to the user with the value returned.
    /// </summary>
    public interface IChooseAnOption
    {
        /// <summary>
        /// Presents the user with a bunch of options and returns a selected one
        /// </summary>
        /// <param name="options">A list of options to user choose from</param>
        /// <returns>Value of the selected option</returns>
        T Choose<T>(IEnumerable<Tuple<string, T>> options);
    }
}
