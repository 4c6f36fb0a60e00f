using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// The console tool ModelStoreUpload.Program.Main. No EDM model store can be had here,
    /// so the tests follow the paths that end before one is reached.
    /// </summary>
    public class ModelStoreUploadTests
    {
        // The tool runs as the program it is, in its own process (Main names ProjectBase, whose WPF image
        // field Mono can't load: in the test process that failed type load would stay for later tests).
        private static int Run(string[] args, out string errors, string input = null)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModelStoreUpload.exe");
            var quoted = string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            var mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + quoted : quoted)
                { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (var process = Process.Start(start))
            {
                // Standard input is always handed over and closed, so the tool never waits on the runner's own.
                process.StandardInput.Write(input ?? string.Empty);
                process.StandardInput.Close();
                _ = process.StandardOutput.ReadToEndAsync();
                errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void Upload_without_all_log_in_parameters_is_refused_before_any_log_in()
        {
            Assert.Equal(1, Run(new[] { "--username=kari", "--password=secret", "--server=localhost", "--files=*.ifc" }, out var errors));
            Assert.Equal("Wrong parameters", errors.Trim());
        }

        // The Revit plug-in hands the password over standard input, not on the command line.
        [Fact]
        public void Upload_takes_the_password_from_standard_input_when_the_password_argument_is_a_dash()
        {
            var args = new[] { "--username=kari", "--password=-", "--server=localhost", "--database=galtenix", "--files=*.ifc" };
            Assert.Equal(1, Run(args, out var errors, string.Empty));
            Assert.Equal("Wrong parameters", errors.Trim());

            // With the password there the parameters are complete: it goes on to its log-in, which can't run
            // under Mono (see README), and fails there instead.
            Assert.Equal(1, Run(args, out errors, "secret" + Environment.NewLine));
            Assert.DoesNotContain("Wrong parameters", errors);
            Assert.StartsWith(Type.GetType("Mono.Runtime") != null ? "Unknown Error" : "Error login to modelserver", errors.Trim());
        }

        [Fact]
        public void Remote_conversion_of_a_url_naming_no_model_fails_with_exit_code_1()
        {
            Assert.Equal(1, Run(new[] { "--type=conversionremote", "edm://kari:secret@localhost:4711/onlyworkspace" }, out var errors));
            Assert.StartsWith("Unknown Error: Not a model store URL", errors.Trim());
        }
    }
}
