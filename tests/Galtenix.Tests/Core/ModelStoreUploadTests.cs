using System;
using System.IO;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// Job T1: the console tool ModelStoreUpload.Program.Main. No EDM model store can be had here,
    /// so the tests follow the paths that end before one is reached.
    /// </summary>
    public class ModelStoreUploadTests
    {
        private static int Run(string[] args, out string errors)
        {
            var old = Console.Error;
            var sw = new StringWriter();
            Console.SetError(sw);
            try { return ModelStoreUpload.Program.Main(args); }
            finally { Console.SetError(old); errors = sw.ToString(); }
        }

        [Fact]
        public void Upload_without_all_log_in_parameters_is_refused_before_any_log_in()
        {
            Assert.Equal(1, Run(new[] { "--username=kari", "--password=secret", "--server=localhost", "--files=*.ifc" }, out var errors));
            Assert.Equal("Wrong parameters", errors.Trim());
        }

        [Fact]
        public void Remote_conversion_of_a_url_naming_no_model_fails_with_exit_code_1()
        {
            Assert.Equal(1, Run(new[] { "--type=conversionremote", "edm://kari:secret@localhost:4711/onlyworkspace" }, out var errors));
            Assert.StartsWith("Unknown Error: Not a model store URL", errors.Trim());
        }
    }
}
