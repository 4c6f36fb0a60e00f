/*
 * Wraps an IFD SOAP web service client and turns its arrays into Vulcan __Array values for
 * callers. Login must run first, because it creates the service object that every other method
 * calls. Language options are fetched once and cached as {nameInSelf, languageCode} pairs, and
 * GetDefaultLanguage maps a database language code onto one of them, falling back to "en".
 */
using System.ServiceModel;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Ifd;

public class IFDWebServiceWrapper
{
	/// <summary>
	/// Created only by Login.
	/// </summary>
	protected IfdWebService oService;
	/// <summary>
	/// Cache filled on the first GetLanguageOptions call; an empty cache triggers a refetch.
	/// </summary>
	protected __Array aLanguageOptions;

	public virtual __Array GetChildrenConcepts(string cGuid)
	{
		__Array result;
		uint i, e;
		__Array aResult;
		// special snippet method only returning simple values, not nested objects
		IfdConceptInRelationship[] aConcepts = oService.getChildrenConceptsSimple(cGuid);
		aResult = new __Array(new __Usual[0]);
		e = (uint)aConcepts.Length;
		for (i = 1; i <= e; i++)
		{
			Functions.AAdd(aResult, aConcepts[i - 1]);
		}
		result = aResult;
		return result;
	}

	public virtual IfdConcept GetConceptByGuid(string cGuid)
	{
		IfdConcept result;
		result = oService.getConceptSimple(cGuid);
		return result;
	}

	public virtual string GetDefaultLanguage(string cDBLang)
	{
		string result;
		string cResult = "";
		string cOption = "";
		// build based on DB database - add more if needed
		__Array aOptions = GetLanguageOptions();
		// Maps "no" to "nb-NO", "se" to "sv-SE" and "en" to "en"; any other code becomes
		// lower-dash-upper, for example "de" becomes "de-DE".
		cOption = Functions.Lower(cDBLang);
		if (cOption == "no")
		{
			cOption = "nb-NO";
		}
		else if (cOption == "se")
		{
			cOption = "sv-SE";
		}
		else if (cOption == "en")
		{
			cOption = "en";
		}
		else
		{
			cOption += "-" + Functions.Upper(cDBLang);
		}
		uint i, e;
		e = Functions.ALen(aOptions);
		for (i = 1; i <= e; i++)
		{
			// Compares against the second element of each pair, the languageCode.
			if (aOptions.__GetElement(new int[] { (int)i - 1, 1 }) == (__Usual)cOption)
			{
				cResult = cOption;
			}
		}
		if (Functions.Empty(cResult))
		{
			// Codes not offered by the service fall back to "en"; for example, "xx" becomes
			// "xx-XX", finds no match, and yields "en".
			cResult = "en";
		}
		result = cResult;
		return result;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual __Array GetLanguageOptions(params __Usual[] args)
	{
		__Array result;
		uint e, i;
		IfdLanguage[] aLanguages;
		IfdLanguage oLang;
		if (!Functions.Empty(aLanguageOptions))
		{
			result = aLanguageOptions;
		}
		else
		{
			aLanguageOptions = new __Array(new __Usual[0]);
			aLanguages = oService.getLanguages(oService.getSession());
			e = (uint)aLanguages.Length;
			for (i = 1; i <= e; i++)
			{
				oLang = aLanguages[i - 1];
				// Each entry is a two-element array {nameInSelf, languageCode}.
				Functions.AAdd(aLanguageOptions, new __Array(new __Usual[] { oLang.nameInSelf, oLang.languageCode }));
			}
			result = aLanguageOptions;
		}
		return result;
	}

	public virtual string Login(string cUsername, string cPassword)
	{
		string result;
		string cResult = "";
		// The binding uses HTTPS transport security, text encoding and no default proxy.
		BasicHttpBinding oB = new BasicHttpBinding();
		oB.Name = "ifdRPC-2.0SoapBinding";
		oB.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
		oB.Security.Mode = BasicHttpSecurityMode.Transport;
		oB.MessageEncoding = WSMessageEncoding.Text;
		oB.UseDefaultWebProxy = false;
		oB.BypassProxyOnLocal = true;
		EndpointAddress oEA = new EndpointAddress("https://services.ifd-library.org/ifdws56/services/ifdRPC-2.0");
		// Replaces any earlier service object, so the session used by other calls follows the
		// latest login.
		oService = new IfdWebService(oB, oEA);
		cResult = oService.loginSimple(cUsername, cPassword);
		result = cResult;
		return result;
	}

	public virtual __Array SearchSubjects(string cQuery)
	{
		__Array result;
		uint i, e;
		__Array aResult;
		IfdConcept oResult;
		IfdConcept[] aSearchResult = oService.searchForSubjects(cQuery);
		aResult = new __Array(new __Usual[0]);
		e = (uint)aSearchResult.Length;
		for (i = 1; i <= e; i++)
		{
			oResult = aSearchResult[i - 1];
			Functions.AAdd(aResult, oResult);
		}
		result = aResult;
		return result;
	}

	public virtual void SetLanguage(string cLanguageCode)
	{
		oService.setLanguage(cLanguageCode);
	}
}
