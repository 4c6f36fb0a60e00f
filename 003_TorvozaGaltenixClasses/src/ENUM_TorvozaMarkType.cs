/*
 * Declares a callback delegate that receives an IfcConnectionStatusChangedType, and the MarkType
 * enumeration, whose values skip 3.
 */
using System.Windows;

namespace Torvoza.Galtenix.Classes
{
    public delegate void IfcConnectionStatusChangedDelegate(IfcConnectionStatusChangedType status);

    public enum MarkType
    {
        NONE = 0,
        RED = 1,
        BLUE = 2,
        ERROR = 4,
        CLEAR_ERROR = 5,
        YELLOW = 6,
    }
}
