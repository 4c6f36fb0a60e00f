using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Wrapper aroudn error messages for archicad
    /// </summary>
    [Serializable]
    public class AddOnException : ApplicationException
    {
        public AddOnException()
        {
        }

        public AddOnException(string msg) : base(msg)
        {
        }
    }
}
