using soltaDex.edmiCOM;
using Vo.Library;
using Vulcan;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
	// The VO client's queries to the EDM model server (060's IFC readers and writers run them through 061's
	// EDMIConnection on 038's query API, as 005's EDMConnectionManager sets the connection up).
	public class VoEdmQueryTests
	{
		private static EDMIConnection Connection()
		{
			var info = new global::Library.EDMIQueryExecInfo { Username = "kari", FirstName = "Kari", LastName = "Nord", Role = "Planner" };
			return new EDMIConnection(info) { Query = new RemoteQuery { Schema = "GALTENIX" } };
		}

		[Fact]
		public void Query_arguments_go_to_the_server_numbered_and_typed_with_the_users_session()
		{
			EDMIConnection connection = Connection();
			connection.AddSessionOption("Mode", "read", false);
			var args = new __Array(new __Usual[]
			{
				new __Array(new __Usual[] { "name", "Hall" }),
				new __Array(new __Usual[] { "LIST", new __Array(new __Usual[] { 7, new __VOFloat(2.5, 1), true }) }),
				"A-101",
			});

			// The names carry the prefix ex: without binding it: .NET's document writes it, Mono's drops it, so the
			// text is compared without it.
			string xml = connection.BuildXMLParamsSimple(args, true).Replace("ex:", "");

			// A {name, value} pair is a named element, a {"LIST", ...} an aggregate numbered from 1, other values
			// positional wrappers of their type; each takes a position, the session comes after the last one.
			Assert.Contains("<uos><name>Hall</name><aggregate-wrapper pos=\"2\"><integer-wrapper pos=\"1\">7</integer-wrapper>" +
				"<double-wrapper pos=\"2\">2.5</double-wrapper><boolean-wrapper pos=\"3\">TRUE</boolean-wrapper></aggregate-wrapper>" +
				"<string-wrapper pos=\"3\">A-101</string-wrapper><GALTENIX.galteNix.galteNix_session pos=\"4\"><username>kari</username>" +
				"<firstname>Kari</firstname><lastname>Nord</lastname><email></email><role>Planner</role>", xml);
			// Session option keys go lower case; no configuration, no entity configurations.
			Assert.Contains("<entity_configuration /><options><GALTENIX.galteNix.galtenix_session_option pos=\"1\"><key>mode</key><val>read</val>", xml);

			// The entity form: the arguments inside the view entity, the session at position 2.
			string entity = connection.BuildXMLParams("room_view", new __Array(new __Usual[] { 5 })).Replace("ex:", "");
			Assert.Contains("<uos><GALTENIX.room_view pos=\"1\"><integer-wrapper pos=\"1\">5</integer-wrapper></GALTENIX.room_view>" +
				"<GALTENIX.galteNix.galteNix_session pos=\"2\">", entity);
		}
	}
}
