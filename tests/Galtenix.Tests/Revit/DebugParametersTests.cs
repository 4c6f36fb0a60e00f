using System.Diagnostics;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Job R20 (debug element parameters): the command writes its lines where a debug build's output goes; with nothing
    // selected it says so and fails.
    public class DebugParametersTests
    {
        private sealed class CommandData : IRevitCommandData
        {
            public Document Document { get; set; }
        }

        [Fact]
        public void Without_a_selection_the_command_writes_why_it_stops()
        {
            var application = new Application();
            var document = new Document(application, "model");
            var uiApplication = new UIApplication(application);
            uiApplication.ActiveUIDocument = new UIDocument(document, uiApplication);
            var command = typeof(GaltenixCommand).Assembly.GetType("Torvoza.Galtenix.Revit.ExternalCommands.DebugParametersForSelectedInstance", true);
            var execute = command.GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IRevitCommandData), typeof(ExternalCommandData) }, null);
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                var result = execute.Invoke(System.Activator.CreateInstance(command, true), new object[] { new CommandData { Document = document }, new ExternalCommandData(uiApplication) });
                Assert.Equal(Result.Failed, result);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Equal("No Selection! Aborting", output.ToString().Trim());
        }
    }
}
