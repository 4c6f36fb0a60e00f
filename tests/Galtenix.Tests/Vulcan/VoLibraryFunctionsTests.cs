using Vulcan;
using Xunit;
using LibraryFunctions = global::Library.Functions;

namespace Galtenix.Tests.Vulcan
{
	// 061's Library.Functions helpers that the VO windows and exporters rest on.
	public class VoLibraryFunctionsTests
	{
		[Fact]
		public void An_option_list_split_at_its_commas_keeps_a_one_character_last_piece()
		{
			// The Excel exporters split an option's id list such as "12,3" this way.
			Assert.Equal(new[] { "12", "3" }, LibraryFunctions.VoArray2StringArray(LibraryFunctions.SplitString("12,3", ",")));
		}

		[Fact]
		public void A_number_read_from_the_database_converts_to_a_double()
		{
			Assert.Equal(7.0, LibraryFunctions.FromDBToDouble((__Usual)7));
		}

		[Fact]
		public void OK_in_the_OK_Cancel_box_answers_true()
		{
			// The stand-in box answers OK, as a user confirming a level rename or a room copy does.
			Assert.True(LibraryFunctions.OkCancelBox("Rename level", "Rename it?", null));
		}
	}
}
