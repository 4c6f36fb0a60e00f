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
    // Debug element parameters: the command writes its lines where a debug build's output goes; with nothing
    // selected it says so and fails.
    public class DebugParametersTests
    {
        private sealed class CommandData : IRevitCommandData
        {
            public Document Document { get; set; }
        }

        // In a domain of its own: once another test has met a WPF-bound type, Mono can't load the command's base
        // (its plug-in field) in this domain any more.
        [Fact]
        public void Without_a_selection_the_command_writes_why_it_stops()
        {
            var domain = System.AppDomain.CreateDomain("debug parameters", null, new System.AppDomainSetup { ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.DoCallBack(RunWithoutSelection);
                Assert.Equal(Result.Failed, (Result)domain.GetData("result"));
                Assert.Equal("No Selection! Aborting", ((string)domain.GetData("output")).Trim());
            }
            finally
            {
                System.AppDomain.Unload(domain);
            }
        }

        private static void RunWithoutSelection()
        {
            var application = new Application();
            var document = new Document(application, "model");
            var uiApplication = new UIApplication(application);
            uiApplication.ActiveUIDocument = new UIDocument(document, uiApplication);
            var command = typeof(GaltenixCommand).Assembly.GetType("Torvoza.Galtenix.Revit.ExternalCommands.DebugParametersForSelectedInstance", true);
            var execute = command.GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(IRevitCommandData), typeof(ExternalCommandData) }, null);
            var output = new StringWriter();
            Trace.Listeners.Add(new TextWriterTraceListener(output));
            var result = execute.Invoke(System.Activator.CreateInstance(command, true), new object[] { new CommandData { Document = document }, new ExternalCommandData(uiApplication) });
            System.AppDomain.CurrentDomain.SetData("result", result);
            System.AppDomain.CurrentDomain.SetData("output", output.ToString());
        }
    }
}
