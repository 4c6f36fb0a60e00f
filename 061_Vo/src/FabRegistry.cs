/*
 * Wraps one Windows registry key and reads and writes named values in "sections", which are
 * subkeys of that key. The key is chosen at construction from a root hive and an optional path,
 * which is opened for writing or else created. Most reads and writes resolve their section through
 * _GetTmpKey, which opens or creates the subkey, so even reading or testing an entry creates a
 * missing section. DeleteSection and KeyExist query oKey directly instead. String arrays are
 * converted between runtime arrays and string[] through Library.Functions and stored as
 * multi-string values.
 */
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS1030
#pragma warning disable CS1634
#pragma warning disable CS1701
#pragma warning disable CS1702
#pragma warning disable CA1416
#pragma warning disable CS0108
#pragma warning disable CS0114
#pragma warning disable CS0649
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan;
using System.Data;
using Microsoft.Win32;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FabRegistry {
	
	/// <summary>
	/// Base key fixed by the constructor; all sections are resolved relative to it.
	/// </summary>
	protected RegistryKey oKey;

	// constructors 
	public unsafe FabRegistry(string sFullPath, void* HKey) {
		// With an empty path, oKey stays the given root (CurrentUser when none) itself, and every
		// section is made directly under it.
		RegistryKey oRoot = Microsoft.Win32.Registry.CurrentUser;
		if (HKey != null) {
			// The pointer value is narrowed through long to int without overflow checks and used
			// as the RegistryHive number.
			oRoot = RegistryKey.OpenBaseKey((RegistryHive)unchecked((int)(long)HKey), RegistryView.Default);
		}
		oKey = oRoot;
		if (!VulcanRTFuncs.Functions.Empty((__Usual)sFullPath)) {
			// Try to open the key first. Create it if it doesn't exist
			oKey = oKey.OpenSubKey(sFullPath, true);
			// OpenSubKey returns null for a missing key, and that null has replaced oKey, so the
			// create step must start again from oRoot.
			if (oKey == null) {
				oKey = oRoot.CreateSubKey(sFullPath);
			}
		}
	}

	// methods
	public virtual __Array GetStringArray([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(null, 0)] __Array aDefault) {
		__Array RetVal;
		RegistryKey oTmpKey = this._GetTmpKey((__Usual)cSection);
		string[] aDefaultStrings = Library.Functions.VoArray2StringArray(aDefault);
		// A missing entry yields the converted default; a stored value that is not a string array
		// makes the cast throw InvalidCastException.
		string[] aRet = (string[])oTmpKey.GetValue(cEntry, aDefaultStrings);
		// An empty result comes back as a new zero-length array rather than going through the
		// conversion.
		if (VulcanRTFuncs.Functions.Empty(new __Usual((object)aRet))) {
			RetVal = new __Array(new __Usual[0]);
		} else {
			RetVal = Library.Functions.StringArray2VoArray(aRet);
		}
		return RetVal;
	}

	/// <summary>
	/// The section arrives as the first keyword argument; when none is passed it stays NIL, counts
	/// as empty, and the base key itself is returned.
	/// </summary>
	[ClipperCallingConvention(new string[] { "cSection" })]
	public virtual RegistryKey _GetTmpKey(params __Usual[] _kwargs) {
		__Usual cSection = default(__Usual);
		if (_kwargs != null && _kwargs.Length > 0) {
			cSection = _kwargs[0];
		}
		RegistryKey RetVal;
		__Usual oTmpKey;

		if (!VulcanRTFuncs.Functions.Empty(cSection)) {
			// Opened writable so the returned key also serves the Write methods.
			oTmpKey = new __Usual((object)oKey.OpenSubKey((string)cSection, true));
			if (oTmpKey == new __Usual((object)null)) {
				oTmpKey = new __Usual((object)oKey.CreateSubKey((string)cSection));
			}
			RetVal = (RegistryKey)__Usual.ToObject(oTmpKey);
		} else {
			RetVal = oKey;
		}
		return RetVal;
	}

	public virtual int GetInt([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nDefault) {
		int RetVal;
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);
		// Unboxing needs a stored DWORD; a string or QWORD value makes the cast throw
		// InvalidCastException, and a missing entry returns nDefault.
		RetVal = (int)oTmpKey.GetValue(cEntry, nDefault);
		return RetVal;
	}

	public virtual __Array GetSection(string cSection) {
		__Array RetVal;
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);
		// Each value becomes a three-element row {name, data, RegistryValueKind}, e.g. a DWORD
		// "Width"=5 gives {"Width", 5, DWord}; rows follow GetValueNames order, and the 1-based
		// loop reads index i - 1.
		__Array aRet = new __Array(new __Usual[0]);
		string[] aNames = oTmpKey.GetValueNames();
		for (int i = 1; i <= aNames.Length; i++) {
			VulcanRTFuncs.Functions.AAdd(aRet, (__Usual)new __Array(new __Usual[] {
				(__Usual)aNames[i - 1],
				(__Usual)oTmpKey.GetValue(aNames[i - 1]),
				new __Usual((object)oTmpKey.GetValueKind(aNames[i - 1]))
			}));
		}
		RetVal = aRet;
		return RetVal;
	}

	public virtual string GetString([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue("", 0)] string sDefault) {
		string RetVal;
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);

		// A missing entry returns sDefault; a value that is not a string makes the cast throw
		// InvalidCastException.
		RetVal = (string)oTmpKey.GetValue(cEntry, sDefault);

		return RetVal;
	}

	/// <summary>
	/// Reports true whether or not the section existed; it works on oKey directly, so a missing
	/// section is not created, and DeleteSubKeyTree removes nested subkeys too.
	/// </summary>
	public virtual bool DeleteSection(string cSection) {
		bool lRet = true;

		if (oKey.OpenSubKey(cSection) == null) {
			lRet = true;
		} else {
			oKey.DeleteSubKeyTree(cSection);
			lRet = true;
		}
		return lRet;
	}

	public virtual bool EntryExist(string cSection, string cEntry) {
		bool lRet = false;
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);
		// True for a value of any kind; a missing section is created on the way by _GetTmpKey.
		lRet = oTmpKey.GetValue(cEntry) != null;
		return lRet;
	}

	public virtual bool KeyExist(string cSection) {
		bool lRet = false;

		lRet = oKey.OpenSubKey(cSection) != null;
		return lRet;
	}

	public virtual void WriteInt([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, int nInt) {
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);
		// An int argument is stored as a DWORD, the form GetInt unboxes.
		oTmpKey.SetValue(cEntry, nInt);
	}

	public virtual void WriteString([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, string cString) {
		RegistryKey oTmpKey;

		oTmpKey = this._GetTmpKey((__Usual)cSection);
		oTmpKey.SetValue(cEntry, cString);
	}
		
	public virtual void WriteStringArray([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(null, 0)] __Array aStrings) {
		RegistryKey oTmpKey;
		
		oTmpKey = this._GetTmpKey((__Usual)cSection);
		// A string[] is stored as a multi-string value, the form GetStringArray casts back.
		oTmpKey.SetValue(cEntry, Library.Functions.VoArray2StringArray(aStrings));
	}
}
