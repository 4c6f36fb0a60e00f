using Evrevel.Enterprise.Manager;
using Xunit;

namespace Galtenix.Tests.Evrevel
{
    // Streaming model updates through EnterpriseManager.Streaming (056). The streaming
    // controller of this version keeps no models: it initialises, updates and deletes none.
    public class ManagerTests
    {
        [Fact]
        public void Streaming_is_handed_out_by_the_manager_and_keeps_no_models()
        {
            var manager = new EnterpriseManager();
            StreamingInterface streaming = manager.Streaming;

            Assert.NotNull(streaming);
            streaming.Root = "models";
            Assert.Equal("models", streaming.Root);
            Assert.False(streaming.Init("m1"));
            Assert.Equal(-1, streaming.Update("m1", null, new string[0], new string[0]));
            Assert.False(streaming.Delete("m1"));
            Assert.Empty(streaming.GetRevisions());
        }
    }
}
