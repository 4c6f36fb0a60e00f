using System.Linq;
using Infrastructure;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // The shared empty list that services return when they have nothing (reports, toolbars, Revit selection).
    public class ReadOnlyListTests
    {
        [Fact]
        public void The_empty_list_has_no_items()
        {
            var empty = ReadOnlyList.Empty<ReadOnlyListTests>();

            Assert.Equal(0, empty.Count);
            Assert.Empty(empty.ToList());
        }
    }
}
