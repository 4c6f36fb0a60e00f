/*
 * Checks that the conversation table keeps one row per handle: adding a handle again replaces its
 * object, the reverse lookup finds only current rows, and deleting removes just that handle.
 */
using System;
using Xunit;
using Gui = VulcanVOGUIClasses.Functions;

namespace Galtenix.Tests.Vulcan
{
	// The VO GUI function library (064): the table of DDE conversations that VO's Ipc classes use.
	public class GuiFunctionTests
	{
		[Fact]
		public unsafe void Conversation_table_keeps_one_row_per_handle()
		{
			void* h1 = (void*)new IntPtr(0x7101), h2 = (void*)new IntPtr(0x7102);
			object a = new object(), b = new object(), c = new object();

			Gui.__WCAddIpcObjectToConv(h1, a);
			Gui.__WCAddIpcObjectToConv(h2, b);
			Gui.__WCAddIpcObjectToConv(h1, c);

			Assert.Same(c, Gui.__WCGetIpcObjectFromConv(h1));
			Assert.Same(b, Gui.__WCGetIpcObjectFromConv(h2));
			Assert.True(Gui.__WCGetHConvFromConv(c) == h1);
			// Object a was replaced under h1, so it no longer maps to any handle.
			Assert.True(Gui.__WCGetHConvFromConv(a) == null);

			Gui.__WCDelIpcObjectFromConv(h1);
			Assert.Null(Gui.__WCGetIpcObjectFromConv(h1));
			Assert.Same(b, Gui.__WCGetIpcObjectFromConv(h2));
			Gui.__WCDelIpcObjectFromConv(h2);
			Assert.Null(Gui.__WCGetIpcObjectFromConv(h2));
		}
	}
}
