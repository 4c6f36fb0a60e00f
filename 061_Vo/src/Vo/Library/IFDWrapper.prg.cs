/*
 * Wraps the IFD SOAP service for VO code and turns its results into VO arrays of wrapped objects.
 * Login must be called first: it builds the binding and creates the service client that every
 * other method calls. Language options are fetched once and cached in aLanguageOptions, and
 * GetDefaultLanguage matches a database language code against them.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Ifd;
using System.ServiceModel;
using System;

namespace Vo.Library
{
	/// <summary>
	/// The vo wrapper.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class IFDWebServiceWrapper
	{
		protected IfdWebService oService;
		protected __Array aLanguageOptions;

		public virtual __Array GetChildrenConcepts(string cGuid)
		{
			__Array aChildren, result;
			IfdConceptInRelationship[] oChildren;
			oChildren = oService.getChildrenConceptsSimple(cGuid);
			aChildren = new __Array(new __Usual[0]);
			foreach (IfdConceptInRelationship oChild in oChildren)
			{
				// Each result is boxed into a usual so VO code can read it from the array.
				VulcanRTFuncs.Functions.AAdd(aChildren, new __Usual((object)oChild));
			}
			result = aChildren;
			return result;
		}

		public virtual void SetLanguage(string cLanguageCode)
		{
			oService.setLanguage(cLanguageCode);
		}

		public virtual IfdConcept GetConceptByGuid(string cGuid)
		{
			return oService.getConceptSimple(cGuid);
		}

		/// <summary>
		/// The binding uses no transport security, text message encoding and no default proxy. Each
		/// call creates a new client that replaces the previous one.
		/// </summary>
		public virtual string Login(string cUsername, string cPassword)
		{
			BasicHttpBinding oBindingInds;
			EndpointAddress oUrlInds;
			string cResult = "";
			oBindingInds = new BasicHttpBinding();
			oBindingInds.Name = "ifdRPC-2.0SoapBinding";
			oBindingInds.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
			oBindingInds.Security.Mode = BasicHttpSecurityMode.None;
			oBindingInds.MessageEncoding = WSMessageEncoding.Text;
			oBindingInds.UseDefaultWebProxy = false;
			oBindingInds.BypassProxyOnLocal = true;

			oUrlInds = new EndpointAddress(new Uri("http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0"), new System.ServiceModel.Channels.AddressHeader[0]);

			oService = new IfdWebService(oBindingInds, oUrlInds);
			cResult = oService.loginSimple(cUsername, cPassword);
			return cResult;
		}


		public virtual string GetDefaultLanguage(string cDBLang)
		{
			string result = "";
			string cIfdLang = "";
			__Array aLanguageOptions;
			aLanguageOptions = GetLanguageOptions();

			cIfdLang = VulcanRTFuncs.Functions.Lower(cDBLang);

			// Maps database codes to service codes: no becomes nb-NO, se becomes sv-SE and en
			// stays. Any other code is followed by a dash and itself in upper case, so de gives
			// de-DE.
			if (cIfdLang == "no")
				cIfdLang = "nb-NO";
			else if (cIfdLang == "se")
				cIfdLang = "sv-SE";
			else if (cIfdLang == "en")
				cIfdLang = "en";
			else
				cIfdLang = cIfdLang + "-" + VulcanRTFuncs.Functions.Upper(cDBLang);

			for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aLanguageOptions); i++)
			{
				// Compares against the second element of each option pair, the language code. When
				// nothing matches, en is returned.
				if (aLanguageOptions.__GetElement((int)i - 1, 1) == (__Usual)cIfdLang)
					result = cIfdLang;
			}

			if (VulcanRTFuncs.Functions.Empty(result))
				result = "en";
			return result;
		}


		public virtual __Array GetLanguageOptions(params __Usual[] a)
		{
			__Array result;
			// Once filled, the cache is returned as it is. Each entry is a pair of the language's
			// own name and its code.
			if (!VulcanRTFuncs.Functions.Empty((__Usual)aLanguageOptions))
			{
				result = aLanguageOptions;
			}
			else
			{
				aLanguageOptions = new __Array(new __Usual[0]);
				IfdLanguage[] aLanguages = ((IfdWebServicesImplClient)oService).getLanguages(oService.getSession());
				IfdLanguage l;
				for (int i = 0; i < aLanguages.Length; i++)
				{
					l = aLanguages[i];
					VulcanRTFuncs.Functions.AAdd(aLanguageOptions, (__Usual)new __Array(new __Usual[] { (__Usual)l.nameInSelf, (__Usual)l.languageCode }));
				}
				result = aLanguageOptions;
			}
			return result;
		}

		public virtual __Array SearchSubjects(string cQuery)
		{
			__Array aSubjects, result;
			IfdConcept[] oSubjects;
			oSubjects = oService.searchForSubjects(cQuery);
			aSubjects = new __Array(new __Usual[0]);
			foreach (IfdConcept iSubject in oSubjects)
			{
				VulcanRTFuncs.Functions.AAdd(aSubjects, new __Usual((object)iSubject));
			}
			result = aSubjects;
			return result;
		}
	}
}
