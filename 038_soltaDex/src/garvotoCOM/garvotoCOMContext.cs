/*
 * Keeps one process-wide Visual Basic Collection in a static module.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace soltaDex.garvotoCOM
{
    [StandardModule]
    internal sealed class garvotoCOMContext
    {
        /// <summary>
        /// Created once, at type initialization.
        /// </summary>
        internal static Collection Connections = new Collection();
    }
}
