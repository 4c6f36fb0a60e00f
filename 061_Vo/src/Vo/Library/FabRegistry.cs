/*
 * Wraps a registry key under HKEY_CURRENT_USER as a store of named sections and typed entries. The
 * constructor fixes the base key once; every read and write then goes through _GetTmpKey, which
 * maps a section name to a writable subkey of that base and creates it when missing. So reading an
 * entry from an absent section also creates that section.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Vulcan;
using Vulcan.Internal;
using RTFuncs = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class FabRegistry
	{
		protected RegistryKey oKey;

		public unsafe FabRegistry(string sFullPath, void* HKey)
		{
			// With an empty path the base stays the HKEY_CURRENT_USER root itself.
			this.oKey = Microsoft.Win32.Registry.CurrentUser;
			if (!RTFuncs.Empty((__Usual)sFullPath))
			{
				// Opened writable so later SetValue calls on this key and its subkeys can succeed;
				// a missing path is created.
				this.oKey = this.oKey.OpenSubKey(sFullPath, true);
				if (this.oKey == null)
				{
					this.oKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sFullPath);
				}
			}
		}

		[ClipperCallingConvention(new string[] { "cSection" })]
		public virtual RegistryKey _GetTmpKey(params __Usual[] args)
		{
			__Usual cSection = default(__Usual);
			if (args != null && args.Length > 0)
			{
				cSection = args[0];
			}
			object oTmp;
			// An empty or omitted section means the base key itself is used.
			if (!RTFuncs.Empty(cSection))
			{
				oTmp = this.oKey.OpenSubKey((string)cSection, true);
				if (oTmp == null)
				{
					oTmp = this.oKey.CreateSubKey((string)cSection);
				}
				return (RegistryKey)oTmp;
			}
			else
			{
				return this.oKey;
			}
		}

		public virtual bool DeleteSection(string cSection)
		{
			// Returns true whether or not the section existed; DeleteSubKeyTree also removes all
			// nested subkeys.
			if (this.oKey.OpenSubKey(cSection) == null)
			{
				return true;
			}
			else
			{
				this.oKey.DeleteSubKeyTree(cSection);
				return true;
			}
		}

		public virtual bool KeyExist(string cSection)
		{
			// Only checks for the section, without creating it, unlike the methods that go through
			// _GetTmpKey.
			return !(this.oKey.OpenSubKey(cSection) == null);
		}

		public virtual bool EntryExist(string cSection, string cEntry)
		{
			RegistryKey oTmp;

			oTmp = _GetTmpKey((__Usual)cSection);

			return !(oTmp.GetValue(cEntry) == null);
		}

		public virtual __Array GetSection(string cSection)
		{
			RegistryKey oTmp;
			string[] cNames;
			int i;

			oTmp = _GetTmpKey((__Usual)cSection);
			__Array aRes = new __Array(new __Usual[0]);
			cNames = oTmp.GetValueNames();
			// The loop counts from 1 and indexes with i-1; each result element is a triple of
			// name, value and RegistryValueKind, and a section with no values gives an empty
			// array.
			for (i = 1; i <= cNames.Length; i++)
			{
				RTFuncs.AAdd(aRes, (__Usual)new __Array(new __Usual[] { (__Usual)cNames[i - 1], __Usual.op_Implicit(oTmp.GetValue(cNames[i - 1])), __Usual.op_Implicit(oTmp.GetValueKind(cNames[i - 1])) }));
			}
			return aRes;
		}

		public virtual int GetInt([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(0, 0)] int nDefault)
		{
			RegistryKey oTmp;
			oTmp = _GetTmpKey((__Usual)cSection);
			// The stored value is unboxed as int, so an entry of another kind throws
			// InvalidCastException.
			return (int)oTmp.GetValue(cEntry, (object)nDefault);
		}

		public virtual string GetString([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue("", 0)] string sDefault)
		{
			RegistryKey oTmp;
			oTmp = _GetTmpKey((__Usual)cSection);
			return (string)oTmp.GetValue(cEntry, (object)sDefault);
		}

		public virtual __Array GetStringArray([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(null, 0)] __Array aDefault)
		{
			RegistryKey oTmp;
			oTmp = _GetTmpKey((__Usual)cSection);
			string[] cDefault;

			cDefault = global::Library.Functions.VoArray2StringArray(aDefault);

			string[] cRes;
			cRes = (string[])oTmp.GetValue(cEntry, (object)cDefault);

			object oRes = cRes;
			// When the stored array and the default are both judged empty, a fresh empty array is
			// returned.
			if (RTFuncs.Empty(__Usual.op_Implicit(oRes)))
			{
				return new __Array(new __Usual[0]);
			}
			else
			{
				return global::Library.Functions.StringArray2VoArray(cRes);
			}
		}

		public virtual void WriteInt([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, int nInt)
		{
			try
			{
				RegistryKey oTmp;
				oTmp = _GetTmpKey((__Usual)cSection);
				// An int is stored as a DWORD; an IOException is swallowed, so the write then
				// fails silently while other exceptions still propagate.
				oTmp.SetValue(cEntry, nInt);
			}
			catch (System.IO.IOException)
			{
			}
		}

		public virtual void WriteString([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, string cString)
		{
			try
			{
				RegistryKey oTmp;
				oTmp = _GetTmpKey((__Usual)cSection);
				oTmp.SetValue(cEntry, cString);
			}
			catch (System.IO.IOException)
			{
			}
		}

		public virtual void WriteStringArray([Vulcan.Internal.DefaultParameterValue("", 0)] string cSection, string cEntry, [Vulcan.Internal.DefaultParameterValue(null, 0)] __Array aStrings)
		{
			try
			{
				RegistryKey oTmp;
				oTmp = _GetTmpKey((__Usual)cSection);
				// A string[] is stored as a multi-string value, which GetStringArray reads back.
				oTmp.SetValue(cEntry, global::Library.Functions.VoArray2StringArray(aStrings));
			}
			catch (System.IO.IOException)
			{
			}
		}
	}
}
