using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Wrappers
{
    /// <summary>
    /// Hands the command data of the running command to the configuration providers.
    /// </summary>
    public class RevitCommandDataWrapper : IRevitCommandDataWrapper
    {
        public RevitCommandDataWrapper(IRevitCommandData commandData)
        {
            CommandData = commandData;
        }

        public IRevitCommandData CommandData { get; set; }
    }
}
