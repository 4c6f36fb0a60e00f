/*
 * Declares three lookups, for objects, zones or any element, each returning an ACElementInfo by
 * GUID and key parameter name; all share the signature of the one native delegate,
 * GetElementLinkInfoDelegate.
 */
namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGetObjectLinkInfo
    {
        ACElementInfo GetObjectLinkInfo(string elemGuid, string keyParamName);
    }

    public interface ICanGetZoneLinkInfo
	{
		ACElementInfo GetZoneLinkInfo(string elemGuid, string keyParamName);
    }

	public interface ICanGetElementLinkInfo
	{
		ACElementInfo GetElementLinkInfo(string elemGuid, string keyParamName);
	}
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
	public delegate bool GetElementLinkInfoDelegate(string zoneGuid, string keyParamName, out ACElementInfo zoneInfo, out ErrorDescription errDesc);
}
