// An example that plays the native ArchiCAD add-on's part (not in the tree; its bridge is 016's Module1): it hands
// the add-in the host and add-on versions and the main window, creates GaltenixHandler as the bridge does, fills a
// NativeMethodsRegistry with callbacks over a small in-memory model (zones, objects, their parameters and properties,
// favorites) and binds them (EnsureAllMethodsAreRegistered), makes the selection handler and the context subscriber,
// and calls IGaltenixHandler methods as the add-on's menu does.
// Usage: ArchiCadHost.exe [login] ("login" opens the log-in window, then asks again).
// It runs where WPF does (Windows). Under Mono it stops before Main's first line: Main names GaltenixHandler, whose
// IGaltenixHandler.CreatePropertyPanel returns a WPF UserControl (PresentationFramework), so the type can't load.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Torvoza.Galtenix.ArchiCAD.Native;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;

namespace ArchiCadHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			// Static configuration is set before GaltenixHandler is created, as the native side
			// does; a zero handle is passed because this console host has no main window to give.
			ArchicadConfiguration.CurrentAcVersion = "23.0";
			ArchicadConfiguration.CurrentAcWindowHandle = IntPtr.Zero;
			AddOnConfiguration.CurrentAddOnVersion = "1.0";
			IGaltenixHandler handler = new GaltenixHandler();

			// The native side's callbacks: each registry delegate is bound to the model's method of the same name.
			var model = new Model();
			var registry = new NativeMethodsRegistry();
			// For each delegate-typed property of the registry, CreateDelegate binds the model's
			// instance method named as the delegate type without "Delegate", e.g. a property of
			// type GetZonesDelegate gets Model.GetZones; a missing method or a mismatched
			// signature throws ArgumentException here, so the host stops at start.
			foreach (var property in typeof(NativeMethodsRegistry).GetProperties().Where(p => typeof(Delegate).IsAssignableFrom(p.PropertyType)))
				property.SetValue(registry, Delegate.CreateDelegate(property.PropertyType, model, property.PropertyType.Name.Replace("Delegate", string.Empty)));
			registry.EnsureAllMethodsAreRegistered();
			IACSelectionHandler selection = new ACSelectionHandler();
			IArchiCADContextSubscriber context = new ArchiCADContextSubscriber();

			Console.WriteLine("Logged in: " + handler.IsLoggedIn());
			if (args.Length > 0 && args[0] == "login")
			{
				handler.OpenLoginDialog(out var isConnected, out var errMsg);
				Console.WriteLine("Log-in: " + isConnected + " " + errMsg);
			}

			// Zones are the elements without a Zone; the model's constructor adds "Office" first,
			// so this picks Office.
			var zone = model.Elements.First(e => e.Zone == null);
			model.Selection = new List<string> { zone.Guid };
			// The bool result chooses what is printed: "notified" on success, otherwise the error
			// the handler gave back.
			Console.WriteLine("Zone selection: " + (selection.NotifyZoneSelectionChange(model.Selection, out var selectionError) ? "notified" : selectionError));
			context.NotifyContextEntry();
			Console.WriteLine("Room configuration: " + (handler.TryGetRoomConfigName(out var roomConfig) ? roomConfig : "(none)"));
			Console.WriteLine("Object configuration: " + (handler.TryGetObjectConfigName(out var objectConfig) ? objectConfig : "(none)"));
			Console.WriteLine("Linked room of zone " + zone.Parameters["Name"] + ": " + (handler.TryGetLinkedRoomInfo(zone.Guid, out var isLinked, out var roomInfo, out var error) ? isLinked.ToString() : error));
			// The exit code is 0 whatever the calls above reported.
			return 0;
		}
	}

	/// <summary>One zone or object of the model; an object names the zone it stands in.</summary>
	public class Element
	{
		/// <summary>
		/// Each new element gets a fresh GUID string, so elements copied from a favorite never
		/// share the original's Guid.
		/// </summary>
		public string Guid = System.Guid.NewGuid().ToString();
		/// <summary>
		/// Null marks the element as a zone; otherwise it holds the Guid of the zone the object
		/// stands in.
		/// </summary>
		public string Zone;
		public Dictionary<string, string> Parameters = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by (group, name); every element starts with this one empty property, so Headers
		/// over properties never comes back empty for a non-empty element list.
		/// </summary>
		public Dictionary<(string Group, string Name), string> Properties = new Dictionary<(string, string), string> { [("galteNix", "Comment")] = string.Empty };
		/// <summary>
		/// Keyed by (property set, name): a null PSet marks an IFC attribute, a non-null one a
		/// property of that set, as ReadIFCAttributes and ReadIFCProperties split them.
		/// </summary>
		public Dictionary<(string PSet, string Name), string> Ifc = new Dictionary<(string, string), string>();
	}

	/// <summary>
	/// The in-memory model the native callbacks read and write (methods named as the delegates without "Delegate").
	/// Lists the add-in hands in through an out parameter (names to read, values to set) arrive as ref, as the native side sees them.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// Zones and objects share this list in creation order; the Zones and Objects views below
		/// split it by Zone.
		/// </summary>
		public List<Element> Elements = new List<Element>();
		/// <summary>
		/// Replaced as a whole by SelectZone and SelectObjects, never edited in place.
		/// </summary>
		public List<string> Selection = new List<string>();
		/// <summary>
		/// Maps a favorite's name to an Element, which can be the very instance placed in Elements
		/// (the Chair is), so editing the favorite edits that placed object too.
		/// </summary>
		public Dictionary<string, Element> Favorites = new Dictionary<string, Element>();
		/// <summary>
		/// One list per classification system name; each sync replaces the stored list with the
		/// caller's list object.
		/// </summary>
		public Dictionary<string, IList<ACClassification>> Classifications = new Dictionary<string, IList<ACClassification>>();

		public Model()
		{
			// Two zones, Office (101) and Meeting room (102), with a Desk and a Chair standing in
			// Office; the Chair is also registered as the favorite "Chair".
			var office = Add(null, ("Name", "Office"), ("Number", "101"), ("Area", "12.5"));
			Add(null, ("Name", "Meeting room"), ("Number", "102"), ("Area", "20"));
			Add(office.Guid, ("Name", "Desk"), ("Width", "1600"), ("Depth", "800"));
			Favorites["Chair"] = Add(office.Guid, ("Name", "Chair"), ("Width", "500"), ("Depth", "500"));
		}

		private Element Add(string zone, params (string Name, string Value)[] parameters)
		{
			// ToDictionary throws ArgumentException if a parameter name is given twice.
			var element = new Element { Zone = zone, Parameters = parameters.ToDictionary(p => p.Name, p => p.Value) };
			Elements.Add(element);
			return element;
		}

		private IEnumerable<Element> Zones => Elements.Where(e => e.Zone == null);
		private IEnumerable<Element> Objects => Elements.Where(e => e.Zone != null);
		/// <summary>
		/// Null for an unknown guid; the callers then answer through Fail.
		/// </summary>
		private Element Find(string guid) => Elements.FirstOrDefault(e => e.Guid == guid);
		/// <summary>
		/// The result argument is ignored; it lets an out value be assigned inline, as in Ok(zones
		/// = ..., out error), which sets zones and returns true with a default ErrorDescription.
		/// </summary>
		private static bool Ok(object result, out ErrorDescription error) { error = new ErrorDescription(); return true; }
		/// <summary>
		/// Sets ErrCode to AddOnException with the message and returns false, again taking an
		/// inline assignment as its first argument.
		/// </summary>
		private static bool Fail(object result, string message, out ErrorDescription error) { error = new ErrorDescription { ErrCode = ErrorCode.AddOnException, Message = message }; return false; }

		/// <summary>
		/// A null key is looked up as the empty string, since Dictionary keys can't be null;
		/// Parameters["Name"] throws if an element has no Name. Example: Info(desk, "Width") gives
		/// TypeName "Object", IsKeyParamDefined true, KeyParamValue "1600".
		/// </summary>
		private static ACElementInfo Info(Element e, string key) => new ACElementInfo
		{
			Guid = e.Guid, Name = e.Parameters["Name"], TypeName = e.Zone == null ? "Zone" : "Object", IsEditable = true, IsVisible = true,
			IsKeyParamDefined = e.Parameters.ContainsKey(key ?? string.Empty), KeyParamValue = e.Parameters.TryGetValue(key ?? string.Empty, out var v) ? v : null
		};

		/// <summary>
		/// With properties, the (group, name) keys are reported; otherwise every parameter name
		/// goes under group "Parameters". Distinct folds names shared by elements: both zones have
		/// Name, Number and Area, so three headers come back, not six.
		/// </summary>
		private static IList<ExternalParameter> Headers(IEnumerable<Element> elements, bool properties) => elements
			.SelectMany(e => properties ? e.Properties.Keys : e.Parameters.Keys.Select(n => (Group: "Parameters", Name: n)))
			.Distinct().Select(k => new ExternalParameter { Id = k.Name, Description = k.Name, Group = k.Group }).ToList();

		/// <summary>
		/// Builds a new list answering each asked name: a name the element lacks comes back empty
		/// with IsDefined and IsEditable false, and a write never adds it. Example: asking Width =
		/// "1200" on the Desk with write sets its Width to "1200" and returns it as defined.
		/// </summary>
		private static IList<ParameterValue> Values(Element e, IList<ParameterValue> asked, bool write) => asked.Select(v =>
		{
			var known = e.Parameters.ContainsKey(v.ParamName);
			if (known && write) e.Parameters[v.ParamName] = v.Value;
			return new ParameterValue(v.ParamName, known ? e.Parameters[v.ParamName] : string.Empty) { IsDefined = known, IsEditable = known };
		}).ToList();

		/// <summary>
		/// The same as the parameter overload, matched on (group name, parameter name) in
		/// Properties.
		/// </summary>
		private static IList<ACPropertyValue> Values(Element e, IList<ACPropertyValue> asked, bool write) => asked.Select(v =>
		{
			var known = e.Properties.ContainsKey((v.GroupName, v.ParamName));
			if (known && write) e.Properties[(v.GroupName, v.ParamName)] = v.Value;
			return new ACPropertyValue(v.ParamName, v.GroupName, known ? e.Properties[(v.GroupName, v.ParamName)] : string.Empty) { IsDefined = known, IsEditable = known };
		}).ToList();

		/// <summary>
		/// Selected keeps only selected zones; OnlyWithNoLinkedItems keeps zones whose key
		/// parameter is missing or empty; any other option keeps all. Example: key "Number" with
		/// OnlyWithNoLinkedItems returns an empty list, since both zones have a number.
		/// </summary>
		public bool GetZones(out IList<ACElementInfo> zones, GetZoneOption option, string key, out ErrorDescription error) => Ok(zones = Zones
			.Where(z => option != GetZoneOption.Selected || Selection.Contains(z.Guid))
			.Where(z => option != GetZoneOption.OnlyWithNoLinkedItems || string.IsNullOrEmpty(Info(z, key).KeyParamValue)).Select(z => Info(z, key)).ToList(), out error);
		public bool GetObjects(out IList<ACElementInfo> objects, GetObjectsOption option, string key, out ErrorDescription error) =>
			Ok(objects = Objects.Where(o => option != GetObjectsOption.Selected || Selection.Contains(o.Guid)).Select(o => Info(o, key)).ToList(), out error);
		/// <summary>
		/// An unknown zone guid yields an empty list and still succeeds.
		/// </summary>
		public bool GetObjectsInRoom(string guid, string key, out IList<ACElementInfo> objects, out ErrorDescription error) =>
			Ok(objects = Objects.Where(o => o.Zone == guid).Select(o => Info(o, key)).ToList(), out error);
		/// <summary>
		/// Reads Number with the indexer, so a zone without a Number parameter throws here.
		/// </summary>
		public bool GetSelectedZones(out IList<ZoneHeader> zones, out ErrorDescription error) => Ok(zones = Zones.Where(z => Selection.Contains(z.Guid))
			.Select(z => new ZoneHeader { Guid = z.Guid, Name = z.Parameters["Name"], Number = z.Parameters["Number"] }).ToList(), out error);
		public bool GetElementLinkInfo(string guid, string key, out ACElementInfo info, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(info = Info(e, key), out error) : Fail(info = default(ACElementInfo), "No element " + guid, out error);
		/// <summary>
		/// A null or empty guid clears the selection; any other value becomes the only selected
		/// guid, unchecked against Elements.
		/// </summary>
		public bool SelectZone(string guid, out ErrorDescription error) => Ok(Selection = string.IsNullOrEmpty(guid) ? new List<string>() : new List<string> { guid }, out error);
		/// <summary>
		/// The selection becomes exactly the given guids, replacing any zone selection; a null
		/// array throws in ToList.
		/// </summary>
		public bool SelectObjects(string[] guids, string zoneGuid, out ErrorDescription error) => Ok(Selection = guids.ToList(), out error);
		public bool GetZoneParameters(out IList<ExternalParameter> parameters, out ErrorDescription error) => Ok(parameters = Headers(Zones, false), out error);
		public bool GetZoneProperties(out IList<ExternalParameter> properties, out ErrorDescription error) => Ok(properties = Headers(Zones, true), out error);
		/// <summary>
		/// A null or empty guid reports the parameters of all objects together.
		/// </summary>
		public bool GetObjectParameters(string guid, out IList<ExternalParameter> parameters, out ErrorDescription error) =>
			Ok(parameters = Headers(Objects.Where(o => string.IsNullOrEmpty(guid) || o.Guid == guid), false), out error);
		public bool GetObjectProperties(out IList<ExternalParameter> properties, out ErrorDescription error) => Ok(properties = Headers(Objects, true), out error);
		/// <summary>
		/// The rebuilt answer list replaces the caller's list through ref; an unknown guid fails
		/// and leaves the list as given.
		/// </summary>
		public bool GetParams(string guid, ref IList<ParameterValue> values, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(values = Values(e, values, false), out error) : Fail(null, "No element " + guid, out error);
		public bool SetParams(string guid, ref IList<ParameterValue> values, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(values = Values(e, values, true), out error) : Fail(null, "No element " + guid, out error);
		public bool ReadElementPropertyValues(string guid, ref IList<ACPropertyValue> values, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(values = Values(e, values, false), out error) : Fail(null, "No element " + guid, out error);
		/// <summary>
		/// Writes through Values like SetParams, but with no ref the answered list is dropped.
		/// </summary>
		public bool SetElementPropertyValues(string guid, IList<ACPropertyValue> values, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(Values(e, values, true), out error) : Fail(null, "No element " + guid, out error);
		/// <summary>
		/// An unknown guid yields an empty list with success, unlike GetParams; every attribute is
		/// reported as IfcLabel with a value.
		/// </summary>
		public bool ReadIFCAttributes(string guid, out IList<IFCAttributeHeader> attributes, out ErrorDescription error) => Ok(attributes = Elements.Where(e => e.Guid == guid)
			.SelectMany(e => e.Ifc).Where(i => i.Key.PSet == null).Select(i => new IFCAttributeHeader { Name = i.Key.Name, IFCType = "IfcLabel", Value = i.Value, HasValue = true }).ToList(), out error);
		public bool ReadIFCProperties(string guid, out IList<IFCPropertyHeader> properties, out ErrorDescription error) => Ok(properties = Elements.Where(e => e.Guid == guid)
			.SelectMany(e => e.Ifc).Where(i => i.Key.PSet != null).Select(i => new IFCPropertyHeader { Name = i.Key.Name, PSetName = i.Key.PSet, IFCType = "IfcLabel", Value = i.Value }).ToList(), out error);
		/// <summary>
		/// An attribute is stored as an Ifc entry with a null property set, the form
		/// ReadIFCAttributes reads back.
		/// </summary>
		public bool WriteIFCAttributeValue(string guid, string name, string ifcType, string value, out ErrorDescription error) => WriteIFCPropertyValue(guid, null, name, ifcType, value, out error);
		/// <summary>
		/// The indexer adds or overwrites the value; ifcType is not stored, so it reads back as
		/// IfcLabel.
		/// </summary>
		public bool WriteIFCPropertyValue(string guid, string pSet, string name, string ifcType, string value, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(e.Ifc[(pSet, name)] = value, out error) : Fail(null, "No element " + guid, out error);
		public bool UpdateMenuAfterLogin(int equipmentRights) { Console.WriteLine("Menu updated for equipment rights " + equipmentRights); return true; }
		/// <summary>
		/// Runs body once; nothing is undone when it returns false, so its changes stay and only
		/// the error reports the session as failed. An exception from body passes through.
		/// </summary>
		public bool ExecuteInTransaction(string sessionName, Func<bool> body, out ErrorDescription error) => body() ? Ok(null, out error) : Fail(null, sessionName + " failed", out error);
		public bool GetFavorites(out IList<ACFavorite> favorites, out ErrorDescription error) =>
			Ok(favorites = Favorites.Keys.Select(n => new ACFavorite { Name = n, ElemTypeName = "Object", Folder = new List<string>() }).ToList(), out error);
		/// <summary>
		/// Stores the element instance itself under the name, replacing any favorite of that name.
		/// </summary>
		public bool CreateFavoriteFromInstance(string guid, string name, out ErrorDescription error) =>
			Find(guid) is Element e ? Ok(Favorites[name] = e, out error) : Fail(null, "No element " + guid, out error);
		/// <summary>
		/// Copies only the favorite's parameters into a new element in zoneGuid (a null zoneGuid
		/// makes it a zone) and returns its new Guid. Example: "Chair" into Meeting room adds a
		/// third object, Name Chair, Width 500, Depth 500.
		/// </summary>
		public bool CreateInstanceFromFavorite(string name, string zoneGuid, string prompt, out string guid, out ErrorDescription error) => Favorites.TryGetValue(name, out var f)
			? Ok(guid = Add(zoneGuid, f.Parameters.Select(p => (p.Key, p.Value)).ToArray()).Guid, out error) : Fail(guid = null, "No favorite " + name, out error);
		/// <summary>
		/// Writes to the favorite's element, which for "Chair" is the placed Chair in Office as
		/// well.
		/// </summary>
		public bool SetFavoriteParams(string name, ref IList<ParameterValue> values, out ErrorDescription error) =>
			Favorites.TryGetValue(name, out var f) ? Ok(values = Values(f, values, true), out error) : Fail(null, "No favorite " + name, out error);
		public bool SetFavoriteProperties(string name, ref IList<ACPropertyValue> values, out ErrorDescription error) =>
			Favorites.TryGetValue(name, out var f) ? Ok(values = Values(f, values, true), out error) : Fail(null, "No favorite " + name, out error);
		/// <summary>
		/// The new name maps to the same element, so later edits through either name show in both;
		/// an existing newName is overwritten.
		/// </summary>
		public bool DuplicateFavorite(string name, string newName, out ErrorDescription error) =>
			Favorites.TryGetValue(name, out var f) ? Ok(Favorites[newName] = f, out error) : Fail(null, "No favorite " + name, out error);
		/// <summary>
		/// Remove returns false for an unknown name, which turns into the failure.
		/// </summary>
		public bool DeleteFavorite(string name, out ErrorDescription error) => Favorites.Remove(name) ? Ok(null, out error) : Fail(null, "No favorite " + name, out error);
		public bool SyncClassificationSystem(string systemName, IList<ACClassification> classifications, out ErrorDescription error) => Ok(Classifications[systemName] = classifications, out error);

		// No renderer, IFC exporter or model-equipment view in this host: those calls report so.
		public bool GenerateThumbnailForFavorite(string name, Size size, out ImageSource thumbnail, out ErrorDescription error) => Fail(thumbnail = null, "No renderer in this host", out error);
		public bool GenerateThumbnailForRoom(string guid, Size size, out ImageSource thumbnail, out ErrorDescription error) => Fail(thumbnail = null, "No renderer in this host", out error);
		public bool GetThumbnailSizeForRoom(string guid, float maxWidth, out Size size, out ErrorDescription error) => Fail(size = Size.Empty, "No renderer in this host", out error);
		public bool ExportIFC(out string path, out ErrorDescription error) => Fail(path = null, "No IFC exporter in this host", out error);
		public bool OpenModelEquipment(out UserControl view, out ErrorDescription error) => Fail(view = null, "No model-equipment view in this host", out error);
	}
}
