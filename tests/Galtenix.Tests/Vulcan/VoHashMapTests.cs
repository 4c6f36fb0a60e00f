using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// 061's uint-keyed hash maps (Vo.Library.HashMap: the consignation status menus and orders; the global HashMap:
	// the IFC room writer's exported rooms and articles).
	public class VoHashMapTests
	{
		[Fact]
		public void A_removed_key_is_gone_from_both_maps_and_removing_it_again_keeps_the_size()
		{
			var map = new global::Vo.Library.HashMap();
			var globalMap = new global::HashMap();
			map.Put(7u, "seven");
			map.Put(8u, "eight");
			globalMap.Put(7u, "seven");
			globalMap.Put(8u, "eight");
			map.Remove(7u);
			globalMap.Remove(7u);
			Assert.False(map.ContainsKey(7u));
			Assert.False(globalMap.ContainsKey(7u));
			map.Remove(7u);
			globalMap.Remove(7u);
			Assert.Equal(1u, map.Size);
			Assert.Equal(1u, globalMap.Size);
			Assert.True(map.ContainsKey(8u) && globalMap.ContainsKey(8u));
		}

		[Fact]
		public void A_key_put_again_after_its_remove_gives_the_new_value()
		{
			var map = new global::Vo.Library.HashMap();
			map.Put(7u, "seven");
			map.Remove(7u);
			map.Put(7u, "again");
			Assert.Equal("again", (string)map.Get(7u));
		}
	}
}
