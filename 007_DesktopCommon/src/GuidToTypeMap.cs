using System;
using System.Collections.Generic;

namespace Desktop.Common
{
    /// <summary>
    /// Maps Guids to #types.
    /// </summary>
    public static class GuidToTypeMap
    {
        /// <summary>
        /// Gets or sets the full mapping for all #types.
        /// </summary>
        /// <value>
        /// The mapping.
        /// </value>
        public static Dictionary<string, Type> GuidToTypeMapping = new Dictionary<string, Type>();
    }
}
