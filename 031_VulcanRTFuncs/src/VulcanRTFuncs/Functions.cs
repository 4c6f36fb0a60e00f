/*
 * Supplies procedural runtime functions for low-level file handles, symbols (atoms) and workarea
 * field access, plus legacy entry points kept for source compatibility. File handles travel as raw
 * Win32 handles typed as void pointers. FCreate and FOpen build a VulcanFileMode and open through
 * InternalFCreate. The seek helpers FSeek, FTell, FRewind and FEof all go through the
 * three-argument FSeek. File call outcomes are recorded in runtime state through FError and
 * __SetFError, while NetErr keeps a separate flag in Vulcan.Runtime.State. Workarea helpers save
 * the selected area, switch, read, and restore it in a finally block; most methods marked Obsolete
 * only return a fixed value.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Security;

using Vulcan;
using Vulcan.RDD;
using Vulcan.Internal;

namespace VulcanRTFuncs
{
	public sealed partial class Functions
	{
	#region Low-level File() functions (compatibility)

	/// <include file="VRTL_OrgSystem.xml" path="doc/Functions.VODBOrdListAdd/*" />
	public static bool VODBOrdListAdd(string cOrdBag, __Usual uOrder)
	{
		// retValue stays false on every path that does not reach OrderListAdd, which means no open
		// workarea or an empty bag name.
		bool retValue = false;
		// When no workarea is selected, CheckWorkareaOpen reports the no-table error itself and
		// yields null, so the body is skipped.
		RDDBase rdd = CheckWorkareaOpen("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD");
		if (rdd != null)
		{
			// The network error flag is cleared before the call, and the previous value that
			// NetErr returns is discarded.
			NetErr(false);
			// Both null and "" are rejected. The bag name is handed to ArgumentError as the bad
			// argument at position 1 with code 1008, and nothing is added.
			if (string.IsNullOrEmpty(cOrdBag))
			{
				ArgumentError("VULCANRTFUNCS.FUNCTIONS:VODBORDLISTADD", 1008U,
					"cOrdBag", 1U, 
					new __Array(new __Usual[] { (__Usual) cOrdBag }));
			}
			else
			{
				DBORDERINFO info = new DBORDERINFO();
				info.sBagName = cOrdBag;
				// A NIL order means every tag in the bag: fAllTags is set and itmOrder keeps its
				// default. Any other usual is unwrapped to a plain object for the RDD.
				if (IsNil(uOrder))
				{
					info.fAllTags = true;
				}
				else
				{
					info.itmOrder = Vulcan.__Usual.ToObject(uOrder);
				}

				// Locking on the workarea object serializes this call with any other code that
				// locks the same RDD instance.
				lock (rdd)
				{
					// The bag name reaches the RDD twice, once inside info and once as the
					// explicit second argument.
					retValue = rdd.OrderListAdd(info, info.sBagName);
				}
			}
		}
		return retValue;
	}

	/// <summary>Convert file attribute from numeric to string.
	///				</summary>
	public static string FAttr2String(uint dwAttributes)
	{
		// Letters are appended in the fixed order D, V, A, H, R, S, one per set bit, and bits
		// outside these six are ignored. Example: 0x23 (32+2+1) gives "AHR", and 0 gives "".
		string c = "";
		if ((dwAttributes & 16U) == 16)
		{
			c += "D";
		}
		if ((dwAttributes & 8U) == 8)
		{
			c += "V";
		}
		if ((dwAttributes & 32U) == 32)
		{
			c += "A";
		}
		if ((dwAttributes & 2U) == 2)
		{
			c += "H";
		}
		if ((dwAttributes & 1U) == 1)
		{
			c += "R";
		}
		if ((dwAttributes & 4U) == 4)
		{
			c += "S";
		}
		return c;
	}

	/// <summary>
	/// Flushes buffered writes for the handle with FlushFileBuffers and mirrors the outcome into
	/// NetErr, setting the flag on failure and clearing it on success. FFlush calls this and
	/// discards the result.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public static unsafe bool FCommit(void* pHandle) 
	{
		bool flushed = FlushFileBuffers(new IntPtr(pHandle));
		NetErr(!flushed);
		return flushed;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCopy/*" />
	public static bool FCopy(string cSource, string cTarget)
	{
		// Overwrite defaults to true, so an existing target file is replaced.
		return FCopy(cSource, cTarget, true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCopy2/*" />
	public static bool FCopy(string cSource, string cTarget, bool lOverWrite)
	{
		bool result = false;
		// Any exception from File.Copy, such as a missing source, an existing target with
		// lOverWrite false, or denied access, is swallowed and shows up only as a false result.
		// FError is not set here.
		try
		{
			System.IO.File.Copy(cSource, cTarget, lOverWrite);
			result = true;
		}
		catch
		{
		}
		return result;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DeleteRTRegKey/*" />
	public static bool DeleteRTRegKey(string cSubKey)
	{
		// key holds whichever key was opened last, so after both attempts it reflects the
		// current-user attempt unless that attempt threw.
		RegistryKey key = null;
		// Each hive is tried inside its own catch. A failure in the local-machine hive, such as no
		// write access or a missing subkey, does not stop the current-user attempt.
		try
		{
			key = Registry.LocalMachine.OpenSubKey("Software\\ComputerAssociates\\CA-Visual Objects Applications", true);
			if (key != null)
			{
				key.DeleteSubKey(cSubKey);
			}
		}
		catch
		{
		}
		try
		{
			key = Registry.CurrentUser.OpenSubKey("Software\\ComputerAssociates\\CA-Visual Objects Applications", true);
			if (key != null)
			{
				key.DeleteSubKey(cSubKey);
			}
		}
		catch
		{
		}
		// Returns true when the current-user key was opened, whether or not the subkey existed
		// there, and false when that key is missing. If opening it threw, the local-machine result
		// stands.
		return key != null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCreate/*" />
	public static unsafe void* FCreate(string cFile) 
	{
		// Creates with 0 attributes by default.
		return FCreate(cFile, 0U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCreate2/*" />
	public static unsafe void* FCreate(string cFile, uint dwAttributes)
	{
		// Every FCreate overload builds the mode with 0x1000 as the first argument and the
		// caller's attributes as the second; the overloads differ only in how the attributes
		// arrive.
		VulcanFileMode accessMode = new VulcanFileMode(0x1000U, dwAttributes);
		return InternalFCreate(cFile, accessMode);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCreate2/*" />
	public static unsafe void* FCreate(string cFile, int dwAttributes)
	{
		// The int is reinterpreted as uint, so a negative value keeps its bit pattern.
		VulcanFileMode accessMode = new VulcanFileMode(0x1000U, (uint) dwAttributes);
		return InternalFCreate(cFile, accessMode);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FCreate2/*" />
	public static unsafe void* FCreate(string cFile, __Usual uAttributes) 
	{
		// GetFAttr turns letters or a number into attribute bits. A NIL usual gives 0, and other
		// types throw inside GetFAttr.
		VulcanFileMode accessMode = new VulcanFileMode(0x1000U, GetFAttr(uAttributes));
		return InternalFCreate(cFile, accessMode);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FEof/*" />
	public static unsafe bool FEof(void* pHandle) 
	{
		// End of file is detected by comparing the current offset with the offset that a seek to
		// the end returns. Example: at 10 in a 100-byte file, 10 != 100, so the pointer is moved
		// back to 10 and false is returned. At 100 the pointer is already where it started, so no
		// move back is needed.
		int position = FTell(pHandle);
		int endPosition = FSeek(pHandle, 0, 2U);
		bool atEnd = (position == endPosition);
		if (!atEnd)
		{
			// The restoring seek also sets FError, so after FEof, FError reflects the last seek
			// made.
			FSeek(pHandle, position, 0U);
		}
		return atEnd;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FFlush/*" />
	public static unsafe void FFlush(void* pHandle) 
	{
		FCommit(pHandle);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FGets2/*" />
	public static unsafe string FGets2(void* pHandle, uint dwCount) 
	{
		// FGets2 is a plain alias for FGets with the same count.
		return FGets(pHandle, dwCount);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FOpen/*" />
	public static unsafe void* FOpen(string cFile)
	{
		// Opens with mode 0 through the two-argument overload.
		return FOpen(cFile, 0U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FOpen2/*" />
	public static unsafe void* FOpen(string cFile, uint dwAttributes)
	{
		// Unlike FCreate, the value given here becomes the first (mode) argument of
		// VulcanFileMode, and the attribute argument is 0. The same InternalFCreate path then
		// opens the file.
		VulcanFileMode accessMode = new VulcanFileMode(dwAttributes, 0U);
		return InternalFCreate(cFile, accessMode);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FPathName/*" />
	public static string FPathName()
	{
		// Only reads the path kept in runtime state; this method never sets it.
		return Vulcan.Runtime.State.FPathName;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FPuts/*" />
	public static unsafe uint FPuts(void* pHandle, string c)
	{
		// FPuts and FPuts3 are aliases for FWriteLine with the same arguments and result.
		return FWriteLine(pHandle, c);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FPuts2/*" />
	public static unsafe uint FPuts(void* pHandle, string c, uint dwCount)
	{
		return FWriteLine(pHandle, c, dwCount);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FPuts3/*" />
	public static unsafe uint FPuts3(void* pHandle, string c, uint dwCount)
	{
		return FPuts(pHandle, c, dwCount);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FRead/*" />
	public static unsafe uint FRead(void* pHandle, ref string refC, 
		uint dwCount)
	{
		// The last argument is false here. FReadText makes the same call with that argument taken
		// from SetAnsi().
		return _FRead(pHandle, ref refC, dwCount, false);
	}

	/// <summary>
	/// Builds a NUL-terminated single-byte copy of s in the runtime state's scratch buffer. Each
	/// char keeps only its low byte, with no code page applied: 'A' (0x41) stays 0x41, while U+20AC
	/// becomes 0xAC. The returned __Psz points into that scratch buffer rather than at memory of
	/// its own.
	/// </summary>
	internal unsafe static __Psz _String2Psz(string s) 
	{
		int length = s.Length;
		// The size is set before the pointer is read, and it requests length + 1 bytes so the
		// terminator fits.
		Vulcan.Runtime.State.ScratchDataSize = length + 1;
		byte* buffer = (byte*) Vulcan.Runtime.State.ScratchData;
		for (int i = 0; i < length; i++)
		{
			buffer[i] = (byte) (s[i] & 0xFF);
		}
		// The terminator goes right after the last copied byte. For "" it is the only byte
		// written.
		buffer[length] = 0;
		return new __Psz((IntPtr) buffer);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/RecCount/*" />
	public static uint RecCount()
	{
		// The record count is taken as the last record number.
		return VODBLastRec();
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FReadLine/*" />
	public unsafe static string FReadLine(void* pHandle)
	{
		// Passes a count of 0. FReadLine2 passes the caller's count to the same overload.
		return FReadLine(pHandle, 0U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FReadLine2/*" />
	public unsafe static string FReadLine2(void* pHandle, uint dwCount)
	{
		return FReadLine(pHandle, dwCount);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FReadStr/*" />
	public unsafe static string FreadStr(void* pHandle, uint dwCount)
	{
		// Starts from "" and returns whatever _FRead stored through the ref. The count _FRead
		// returns is discarded, so callers learn how much was read only from the string length.
		string s = "";
		_FRead(pHandle, ref s, dwCount, false);
		return s;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/_VOLoadLibrary/*" />
	[Obsolete("'_VOLoadLibrary()' is not supported, use VulcanLoadLibrary() instead.", true)]
	public unsafe static void* _VOLoadLibrary(string libPath)
	{
		// Obsolete with the error flag set to true makes any call a compile error, so bodies like
		// this one only satisfy the signature.
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FReadText/*" />
	public static unsafe uint FReadText(void* pHandle, ref string refC,
		uint dwCount)
	{
		// Same as FRead, except the last argument is true when SetAnsi() returns false.
		return _FRead(pHandle, ref refC, dwCount, !SetAnsi());
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FRename/*" />
	public static bool FRename(string cSource, string cTarget)
	{
		bool moved = false;
		try
		{
			// File.Move throws when the source is missing or the target already exists. Such
			// exceptions are swallowed, give a false result, and set no FError.
			System.IO.File.Move(cSource, cTarget);
			moved = true;
		}
		catch
		{
		}
		return moved;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FRewind/*" />
	public static unsafe uint FRewind(void* pHandle) 
	{
		// Seeks to offset 0 from origin 0 (the start). On failure the int result of -1 is cast to
		// uint, giving 0xFFFFFFFF.
		return (uint) FSeek(pHandle, 0, 0U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FSeek/*" />
	public static unsafe uint FSeek(void* pHandle, int lOffset)
	{
		// The two-argument form always seeks from origin 0, and its result is cast to uint the
		// same way.
		return (uint) FSeek(pHandle, lOffset, 0U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FSeek2/*" />
	[SuppressUnmanagedCodeSecurity]
	public static unsafe int FSeek(void* pHandle, int lOffset, uint dwOrigin)
	{
		// With a null high-order pointer, SetFilePointer takes lOffset as a signed 32-bit
		// distance. Origins 0, 1 and 2 are the Win32 move methods for begin, current and end.
		uint ret = SetFilePointer(new IntPtr(pHandle), lOffset, 
			IntPtr.Zero, dwOrigin);
		// 0xFFFFFFFF is the value SetFilePointer returns on failure. On failure __SetFError
		// records the error; otherwise FError is reset to 0.
		if (ret == 0xFFFFFFFF)
		{
			__SetFError();
		}
		else
		{
			FError(0x0);
		}
		// The uint is reinterpreted as int, so a failure comes back to callers as -1.
		return (int) ret;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FSeek3/*" />
	public static unsafe int FSeek3(void* pHandle, int lOffset, 
		uint dwOrigin) 
	{
		return FSeek(pHandle, lOffset, dwOrigin);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FTell/*" />
	public static unsafe int FTell(void* pHandle) 
	{
		// Seeking 0 bytes from origin 1 (current) moves nothing and returns the current offset.
		return FSeek(pHandle, 0, 1U);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FWrite/*" />
	public static unsafe uint FWrite(void* pHandle, string c) 
	{
		// The char length is used as the count. A null string throws here, before any write.
		return FWrite(pHandle, c, (uint) c.Length);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FWrite2/*" />
	public static unsafe uint FWrite(void* pHandle, string c, uint dwCount) 
	{
		// Plain writes pass false as the final argument, whereas FWriteText passes !SetAnsi().
		return _FWrite(pHandle, c, dwCount, false);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FWriteLine3/*" />
	public static unsafe uint FWriteLine3(void* pHandle, string c, uint dwCount)
	{
		return FWriteLine(pHandle, c, dwCount);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FWriteText/*" />
	public static unsafe uint FWriteText(void* pHandle, string c) 
	{
		// Uses the same SetAnsi-based argument as FReadText, with the whole string length as the
		// count.
		return _FWrite(pHandle, c, (uint) c.Length, !SetAnsi());
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FWriteText2/*" />
	public static unsafe uint FWriteText(void* pHandle, string c, uint dwCount) 
	{
		return _FWrite(pHandle, c, dwCount, !SetAnsi());
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/GetFAttr/*" />
	public static uint GetFAttr(__Usual uxFileAttr)
	{
		// dwAttributes starts at 0, so a NIL argument falls through every branch and returns 0.
		uint dwAttributes = 0x0;
		string upper = "";
		// Each letter is tested on its own, so order and repeats do not matter and unknown letters
		// are ignored. Example: "rh" becomes "RH", giving 0x2 | 0x1 = 3, and "hhx" gives 2.
		if (uxFileAttr.IsString)
		{
			upper = ((string) uxFileAttr).ToUpperInvariant();
			if (InStr("A", upper))
			{
				dwAttributes |= 0x20;
			}
			if (InStr("C", upper))
			{
				dwAttributes |= 0x800;
			}
			if (InStr("D", upper))
			{
				dwAttributes |= 0x10;
			}
			if (InStr("H", upper))
			{
				dwAttributes |= 0x2;
			}
			if (InStr("R", upper))
			{
				dwAttributes |= 0x1;
			}
			if (InStr("S", upper))
			{
				dwAttributes |= 0x4;
			}
			if (InStr("V", upper))
			{
				dwAttributes |= 0x8;
			}
		}
		else if (uxFileAttr.IsNumeric)
		{
			// A number passes through unchanged as the bit mask.
			dwAttributes = (uint) uxFileAttr;
		}
		else if (uxFileAttr != __Usual._NIL)
		{
			// Any type other than string, number or NIL raises an argument error for parameter 1.
			throw Error.ArgumentError("GetFAttr", "uxFileAttr", 1u, new __Array(new __Usual[] { uxFileAttr }));
		}
		return dwAttributes;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/GetFMask/*" />
	public static string GetFMask(string cFileSpec)
	{
		// Right(cFileSpec, 1) takes the last char. When that char is the volume or directory
		// separator, the spec names a drive or folder, so "*.*" is appended. Examples: "C:"
		// becomes "C:*.*" and "C:\Data\" becomes "C:\Data\*.*", while "C:\Data\*.dbf" is
		// unchanged.
		if (InStr(Right(cFileSpec, 1U), 
			Path.VolumeSeparatorChar.ToString() + 
			Path.DirectorySeparatorChar.ToString()))
		{
			cFileSpec += "*.*";
		}
		return cFileSpec;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/NetErr/*" />
	public static bool NetErr()
	{
		// Reads the flag without changing it.
		return Vulcan.Runtime.State.NetErr;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/NetErr2/*" />
	public static bool NetErr(bool l) 
	{
		// Sets the flag and returns the old value, so NetErr(false) clears it and tells the caller
		// whether it had been set.
		bool netError = Vulcan.Runtime.State.NetErr;
		Vulcan.Runtime.State.NetErr = l;
		return netError;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/RecSize/*" />
	public static int RecSize()
	{
		return (int) DBInfo(7);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/WorkDir/*" />
	public static string WorkDir()
	{
		string cDir = "";
		// GetCallingAssembly gives the assembly whose code called WorkDir, so the result is the
		// directory of the caller's module and not of this library.
		cDir = Path.GetDirectoryName(Assembly.GetCallingAssembly().ManifestModule.FullyQualifiedName);
		// Ensures a trailing separator: "C:\App" becomes "C:\App\", while a root such as "C:\"
		// already ends with one.
		if (cDir[cDir.Length - 1] != Path.DirectorySeparatorChar)
		{
			cDir += Path.DirectorySeparatorChar.ToString();
		}
		return cDir;
	}

	/// <summary>
	/// Opens or creates the file through CreateFile using the access, share, creation and attribute
	/// values carried by oFileMode, with no security attributes and no template handle.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static void* InternalFCreate(string cFile, VulcanFileMode oFileMode)
	{
		IntPtr handle = CreateFile(cFile, oFileMode.dwAccess, oFileMode.dwShare, null, oFileMode.dwCreate, oFileMode.dwAttributes, IntPtr.Zero);
		// -1 is the Win32 invalid handle value. On failure __SetFError records the error; on
		// success FError is reset to 0.
		if (handle.ToInt32() == -1L)
		{
			__SetFError();
		}
		else
		{
			FError(0x0);
		}
		// The handle is returned in both cases, so callers have to test the result against -1, not
		// against null.
		return handle.ToPointer();
	}

	#endregion


	#region Low-level Atom() functions (compatibility)

	/// <include file="VRTL_OrgSystem.xml" path="doc/AsSymbol/*" />
	public static __Symbol AsSymbol(string s)
	{
		// The true flag is the same one passed by String2Symbol and SysAddAtomUpperA. String2Atom
		// and SysAddAtom use the one-argument constructor instead.
		return new __Symbol(s, true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/AsSymbol2/*" />
	public static __Symbol AsSymbol(__Symbol s) 
	{
		return s;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/AsSymbol3/*" />
	public static __Symbol AsSymbol(__Psz p) 
	{
		// The PSZ is first read into a managed string by Psz2String.
		return new __Symbol(Psz2String(p), true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/AsSymbol4/*" />
	public static __Symbol AsSymbol(__Usual uValue)
	{
		__Symbol symRet;
		// Only string, PSZ and symbol usuals are accepted. Any other type, including NIL, throws a
		// data type error naming argument 1.
		switch (uValue.UsualType)
		{
		case Vulcan.UsualType.STRING:
			symRet = new __Symbol((string) uValue, true);
			break;
		case Vulcan.UsualType.PSZ:
			symRet = new __Symbol(Psz2String((__Psz) uValue), true);
			break;
		case Vulcan.UsualType.SYMBOL:
			symRet = (__Symbol) uValue;
			break;
		default:
			throw Error.DataTypeError("VULCANRTFUNCS.FUNCTIONS:ASSYMBOL", "uValue", 
				1, 
				new __Array(new __Usual[] { uValue }));
		}
		return symRet;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ConcatAtom/*" />
	public static __Symbol ConcatAtom(__Symbol s1, __Symbol s2)
	{
		// Joining is done by the two- and three-argument __Symbol constructors.
		return new __Symbol(s1, s2);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ConcatAtom3/*" />
	public static __Symbol ConcatAtom3(__Symbol s1, __Symbol s2, __Symbol s3)
	{
		return new __Symbol(s1, s2, s3);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MaxAtom/*" />
	public static uint MaxAtom() 
	{
		return __Symbol.MaxAtom();
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/String2Atom/*" />
	public static __Symbol String2Atom(string s) 
	{
		return new __Symbol(s);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/NewLocks/*" />
	public static bool NewLocks()
	{
		// NewLocks is a plain alias for NewIndexLock.
		return NewIndexLock();
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/String2Symbol/*" />
	public static __Symbol String2Symbol(string s) 
	{
		return new __Symbol(s, true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Symbol2String/*" />
	public static string Symbol2String(__Symbol s) 
	{
		return s.ToString();
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SysAddAtom/*" />
	public static __Symbol SysAddAtom(string s)
	{
		return new __Symbol(s);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SysAddAtom/*" />
	public static __Symbol SysAddAtom(__Psz p)
	{
		return new __Symbol(Psz2String(p));
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SysAddAtomUpperA/*" />
	public static __Symbol SysAddAtomUpperA(string s)
	{
		return new __Symbol(s, true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SysAddAtom/*" />
	public static __Symbol SysAddAtomUpperA(__Psz p)
	{
		return new __Symbol(Psz2String(p), true);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SysGetAtomName/*" />
	public static __Psz SysGetAtomName(__Symbol s)
	{
		// Returns whatever __Symbol.SysGetAtomName gives, with no conversion here.
		return s.SysGetAtomName();
	}

	#endregion

	/// <include file="VRTL_OrgSystem.xml" path="doc/_GetCmdShow/*" />
	[Obsolete("'_GetCmdShow()' is not supported and always returns SW_SHOWNORMAL")]
	public static uint _GetCmdShow()
	{
		// Always returns 1, which the attribute message names as SW_SHOWNORMAL.
		return 1;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/_GetFirstParam/*" />
	[Obsolete("'_GetFirstParam()' is not supported", true)]
	public unsafe static __Usual _GetFirstParam(ref void* pptrStart,
		void* ptrFirst, uint dwTypeFirst, uint dwType)
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/_GetNextParam/*" />
	[Obsolete("'_GetNextParam()' is not supported", true)]
	public unsafe static __Usual _GetNextParam(ref void* pptrStart, uint dwType)
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsCodeBlock/*" />
	public static bool IsCodeBlock(__Usual u)
	{
		return u.IsCodeBlock;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/_VOFreeLibrary/*" />
	[Obsolete("'_VOFreeLibrary()' is not supported. Assemblies cannot be unloaded.", true)]
	public unsafe static bool _VOFreeLibrary(void* hModule) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Ansi2OemA/*" />
	[Obsolete("'Ansi2OemA()' is not supported, use Ansi2Oem() or Ansi2OemBuff() instead", true)]
	public static string Ansi2OemA(string c) 
	{
		return c;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ASendClass/*" />
	[Obsolete("'ASendClass()' is not supported", true)]
	[ClipperCallingConvention(new string[] { "a", "symMethod", "symClassName" })]
	public static __Array ASendClass(params __Usual[] a)
	{
		// Arguments arrive Clipper-style in one params array named by ClipperCallingConvention.
		// Each is read only when present and then discarded, and NIL cast to __Array is returned.
		__Usual oNIL = __Usual._NIL;
		if ((a != null) && (a.Length > 0))
		{
			__Usual array = a[0];
			if (a.Length > 1)
			{
				__Usual symMethod = a[1];
				if (a.Length > 2)
				{
					__Usual symClassName = a[2];
				}
			}
		}
		return (__Array) oNIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Bin2F/*" />
	[Obsolete("Bin2F() is not supported, use Bin2Real8() instead", true)]
	public static __VOFloat Bin2F(string c) 
	{
		// Returns a zero float.
		return new __VOFloat(0.0, 0, 0);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Collect/*" />
	[Obsolete("'Collect()' is not supported and has no effect")]
	public static void Collect()
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/CollectCount/*" />
	[Obsolete("'CollectCount()' is not supported", true)]
	public static uint CollectCount() 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/CollectForced/*" />
	[Obsolete("'CollectForced()' is not supported and has no effect")]
	public static void CollectForced()
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/CreateGCDump/*" />
	[Obsolete("'CreateGCDump()' is not supported", true)]
	public unsafe static uint CreateGCDump(void* pDump, uint nValType)
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/CreateVOThread/*" />
	[Obsolete("'CreateVOThread()' is not supported. Use System.Threading.Thread to create threads", true)]
	public unsafe static void* CreateVOThread(void* pSecAttr, 
		uint nStackSize, void* pFunc, void* pParam, uint dwFlags,
		uint* pdwID) 
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DBToSB/*" />
	[Obsolete("'DBToSB()' is not supported", true)]
	public static string DBToSB(string s)
	{
		return s;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynCheckError/*" />
	[Obsolete("'DynCheckError()' is not supported and always returns 0")]
	public static uint DynCheckError() 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynInfoFree/*" />
	[Obsolete("'DynInfoFree()' is not supported", true)]
	public static uint DynInfoFree() 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynInfoMax/*" />
	[Obsolete("'DynInfoMax()' is not supported", true)]
	public static uint DynInfoMax() 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynInfoSize/*" />
	[Obsolete("'DynInfoSize()' is not supported", true)]
	public static uint DynInfoSize()
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynInfoUsed/*" />
	[Obsolete("'DynInfoUsed()' is not supported", true)]
	public static uint DynInfoUsed() 
	{
		return 0x0;
	}

	/// <summary>
	/// Shared guard that returns the current workarea. When there is none, NoTableError reports the
	/// caller's name and null is returned, so callers still test for null.
	/// </summary>
	internal static RDDBase CheckWorkareaOpen(string sFuncName)
	{
		RDDBase rdd = RDDBase.CurrentWorkarea;
		if (rdd == null)
		{
			NoTableError(sFuncName);
		}
		return rdd;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynLock/*" />
	[Obsolete("'DynLock()' is not supported and has no effect")]
	public static void DynLock()
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynProtect/*" />
	[Obsolete("'DynProtect()' is not supported", true)]
	public static bool DynProtect(bool lSet) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynSize/*" />
	[Obsolete("'DynSize()' is not supported", true)]
	public static uint DynSize()
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynToOldSpaceArray/*" />
	[Obsolete("DynToOldSpaceArray() is not supported", true)]
	public static __Array DynToOldSpaceArray(__Array a) 
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynToOldSpaceFloat/*" />
	[Obsolete("DynToOldSpaceFloat() is not supported (FLOAT is not a reference type in Vulcan.NET)", true)]
	public static __VOFloat DynToOldSpaceFloat(__VOFloat f) 
	{
		return new __VOFloat(0.0, 0, 0);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynToOldSpaceObject/*" />
	[Obsolete("DynToOldSpaceObject() is not supported", true)]
	public static object DynToOldSpaceObject(object o) 
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynToOldSpaceString/*" />
	[Obsolete("DynToOldSpaceString() is not supported (System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi() may be a possible alternative)", true)]
	public static string DynToOldSpaceString(string s)
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DynUnlock/*" />
	[Obsolete("'DynUnlock()' is not supported and has no effect")]
	public static void DynUnLock()
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ErrorCount/*" />
	[ClipperCallingConvention(new string[] { "w" })]
	[Obsolete("ErrorCount() is not supported", true)]
	public static uint ErrorCount(params __Usual[] a)
	{
		// The optional w argument is read and discarded, and the result is always 0.
		if ((a != null) && (a.Length > 0))
		{
			__Usual w = a[0];
		}
		return 0x00;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ErrorFunc/*" />
	[Obsolete("ErrorFunc() is not supported", true)]
	public unsafe static __Usual ErrorFunc(void* ptrErrInfo) 
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ErrorGen/*" />
	[Obsolete("ErrorGen() is not supported", true)]
	public static void ErrorGen()
	{
	}

	/// <summary>
	/// Fills the shared ErrInfo in runtime state instead of throwing. Clear runs first so fields
	/// from an earlier error do not carry over; callers supply the function name and subcode, while
	/// subsystem, severity and general code are fixed.
	/// </summary>
	internal static void _ErrorGen(string funcName, uint subcode) 
	{
		Vulcan.Runtime.ErrorInfo info = Vulcan.Runtime.State.ErrInfo;
		info.Clear();
		info.SubSystem = "BASE";
		info.Severity = 0x2;
		info.GenCode = 7;
		info.SubCode = subcode;
		info.FuncSym = funcName;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/ExitVOThread/*" />
	[Obsolete("'ExitVOThread()' is not supported. Use System.Threading.Thread to manipulate threads", true)]
	public static void ExitVOThread(int nExitCode) 
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/F2Bin/*" />
	[Obsolete("F2Bin() is not supported, use Real82Bin() instead", true)]
	public static string F2Bin(__VOFloat n)
	{
		return "";
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FxOpen/*" />
	[Obsolete("'FxOpen()' is not currently supported", true)]
	public unsafe static void* FxOpen(string cFile, uint dwMode,
		string cPath) 
	{
		// Returns -1 as a pointer, the same failure value InternalFCreate produces.
		return (void*)-1;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/InCollect/*" />
	[Obsolete("'InCollect()' is not supported and always returns FALSE")]
	public static bool InCollect()
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsDynPtr/*" />
	[Obsolete("'IsDynPtr()' is not supported", true)]
	public unsafe static bool IsDynPtr(void* ptrVar) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FieldGetArea/*" />
	public static __Usual FieldGetArea(uint wa, __Symbol symField)
	{
		__Usual uRet;
		// The current selection is captured first so the finally block can put it back whether the
		// read succeeds or throws.
		uint nCurWorkarea = VODBGetSelect();
		try
		{
			// FieldPosSym and FieldGet both act on the selected area, so wa has to be made current
			// before the lookup.
			VODBSetSelect((int) wa);
			uint dwFieldPos = FieldPosSym(symField);
			// Position 0 means area wa has no such field. The area is restored and a database
			// error with code 1009, carrying the field symbol, is thrown; the finally block then
			// selects the same area again.
			if (dwFieldPos == 0x0)
			{
				VODBSetSelect((int) nCurWorkarea);
				throw Error.VODBError(1U, 1009U, new __Array(new __Usual[] { (__Usual) symField }));
			}
			// Example: with area 1 current, FieldGetArea(3, #NAME) selects 3, reads NAME from the
			// current record there, and selects 1 again.
			uRet = FieldGet(dwFieldPos);
		}
		finally
		{
			VODBSetSelect((int) nCurWorkarea);
		}
		return uRet;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsOldSpace/*" />
	[Obsolete("'IsOldSpace()' is not supported and always returns FALSE")]
	public static bool IsOldSpace(__Usual u) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsOldSpaceArray/*" />
	[Obsolete("'IsOldSpaceArray()' is not supported and always returns FALSE")]
	public static bool IsOldSpaceArray(__Array a) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/FieldGetAlias/*" />
	public static __Usual FieldGetAlias(__Symbol symAlias, __Symbol symField)
	{
		__Usual uRet;
		// Follows the same save, switch and restore pattern as FieldGetArea, but finds the area by
		// alias.
		uint nCurArea = VODBGetSelect();
		try
		{
			// Select returns 0 for an unknown alias. Error 1010 is then thrown before any switch,
			// and it carries the field symbol rather than the alias.
			uint nArea = Select((string) symAlias);
			if (nArea == 0x0)
			{
				throw Error.VODBError(1U, 1010U, new __Array(new __Usual[] { (__Usual) symField }));
			}
			VODBSetSelect((int) nArea);
			uint dwFieldPos = FieldPosSym(symField);
			if (dwFieldPos == 0x0)
			{
				// A missing field raises the same 1009 error as in FieldGetArea.
				VODBSetSelect((int) nCurArea);
				throw Error.VODBError(1U, 1009U, new __Array(new __Usual[] { (__Usual) symField }));
			}
			uRet = FieldGet(dwFieldPos);
		}
		finally
		{
			VODBSetSelect((int) nCurArea);
		}
		return uRet;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsOldSpaceFloat/*" />
	[Obsolete("'IsOldSpaceFloat()' is not supported and always returns FALSE")]
	public static bool IsOldSpaceFloat(__VOFloat f) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsOldSpaceObject/*" />
	[Obsolete("'IsOldSpaceObject()' is not supported and always returns FALSE")]
	public static bool IsOldSpaceObject(object o) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/IsOldSpaceString/*" />
	[Obsolete("'IsOldSpaceString()' is not supported and always returns FALSE")]
	public static bool IsOldSpaceString(string c) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MAssign/*" />
	[Obsolete("'MAssign()' is not supported", true)]
	public static __Usual MAssign(string cExp, __Usual xValue)
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/DBSetOrder/*" />
	[ClipperCallingConvention(new string[] { "uOrder", "cBagname" })]
	public static bool DBSetOrder(params __Usual[] a)
	{
		// Missing arguments stay NIL. DBSetOrder() passes a NIL order, and DBSetOrder(2) leaves
		// the bag NIL.
		__Usual oBagname = __Usual._NIL;
		__Usual oOrder = __Usual._NIL;
		if ((a != null) && (a.Length > 0))
		{
			oOrder = a[0];
			if (a.Length > 1)
			{
				oBagname = a[1];
			}
		}
		string previousOrder = "";
		// Default turns a NIL bag name into "" before the string cast below.
		Default(ref oBagname, "");
		// previousOrder receives the name of the previously focused order, which is discarded here.
		return VODBOrdSetFocus((string) oBagname, oOrder, ref previousOrder);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MCShort/*" />
	[Obsolete("'MCShort()' is not supported", true)]
	public static bool MCShort()
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MCShort2/*" />
	[Obsolete("'MCShort()' is not supported", true)]
	public static bool MCShort(bool l) 
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemGrpAlloc/*" />
	[Obsolete("'MemGrpAlloc()' is not supported, returning MemAlloc in stead", true)]
	public unsafe static void* MemGrpAlloc(uint nGroup, uint nSize) 
	{
		// The group number is ignored, and allocation goes straight to MemAlloc.
		return MemAlloc(nSize);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemGrpCAlloc/*" />
	[Obsolete("'MemGrpCAlloc()' is not supported, returning MemCAlloc in stead", true)]
	public unsafe static void* MemGrpCAlloc(uint nGroup, uint wCount,
		uint wElSize) 
	{
		// The group number is ignored here as well, with the element count and size passed to
		// MemCAlloc.
		return MemCAlloc(wCount, wElSize);
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemGrpClose/*" />
	[Obsolete("'MemGrpClose()' is not supported", true)]
	public static uint MemGrpClose(uint dwGroup) 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemGrpOpen/*" />
	[Obsolete("'MemGrpOpen()' is not supported", true)]
	public static uint MemGrpOpen() 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Memory/*" />
	[Obsolete("'Memory()' is not supported", true)]
	public static uint Memory(int iFunc) 
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemVarBlock/*" />
	[Obsolete("'MemVarBlock()' is not supported", true)]
	public static object MemVarBlock(string cVar) 
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SetMaxDynSize/*" />
	[Obsolete("'SetMaxDynSize()' is not supported and has no effect", false)]
	public static uint SetMaxDynSize(uint dwBytes)
	{
		// Obsolete without the error flag: calls compile with only a warning and always get 0.
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemVarBlockSym/*" />
	[Obsolete("'MemVarBlockSym()' is not supported", true)]
	public static object MemVarBlockSym(__Symbol cVar)
	{
		return null;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemVarGet/*" />
	[Obsolete("'MemVarGet()' is not supported", true)]
	public static __Usual MemVarGet(string cVar) 
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemVarPut/*" />
	[Obsolete("'MemVarPut()' is not supported", true)]
	public static __Usual MemVarPut(string cVar, __Usual uValue) 
	{
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/MemWalk/*" />
	[Obsolete("'MemWalk()' is not supported and always returns TRUE")]
	public static bool MemWalk() 
	{
		// Always reports true without walking anything.
		return true;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/Oem2OAnsiA/*" />
	[Obsolete("'Oem2OAnsiA()' is not supported, use Oem2Ansi() or Oem2AnsiBuff() instead", true)]
	public static string Oem2OAnsiA(string c)
	{
		return c;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/OldSpaceFreeArray/*" />
	[Obsolete("'OldSpaceFreeArray()' is not supported and has no effect")]
	public static void OldSpaceFreeArray(__Array a)
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/RegisterAxit/*" />
	[Obsolete("'RegisterAxit()' is not supported and has no effect.  Destructor method are registered automatically by the CLR.")]
	public static void RegisterAxit(object o)
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/RegisterKid/*" />
	[Obsolete("'RegisterKid()' is not supported. Use System.Runtime.InteropServices.GCHandle instead.", true)]
	public static void RegisterKid(object o, int count, bool isPoly)
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SBToDB/*" />
	[Obsolete("'SBToDB()' is not supported", true)]
	public static string SBToDB(string s)
	{
		return s;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SendClass/*" />
	[Obsolete("'SendClass()' is not supported", true)]
	[ClipperCallingConvention(new string[] { "o", "symMethod", "symClassName" })]
	public static __Usual SendClass(params __Usual[] a)
	{
		// Follows the same pattern as ASendClass: present arguments are read and discarded, and
		// NIL is returned.
		if ((a != null) && (a.Length > 0))
		{
			__Usual o = a[0];
			if (a.Length > 1)
			{
				__Usual uSym = a[1];
				if (a.Length > 2)
				{
					__Usual uAligned = a[2];
				}
			}
		}
		return __Usual._NIL;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SetErrorLog/*" />
	[Obsolete("'SetErrorLog()' is not supported", true)]
	[ClipperCallingConvention(new string[] { })]
	public static bool SetErrorLog(params __Usual[] a)
	{
		return false;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SetDefaultDir/*" />
	[Obsolete("'SetDefaultDir()' is not supported", true)]
	[ClipperCallingConvention(new string[] { })]
	public static void SetDefaultDir(params __Usual[] a)
	{
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/GetDefaultDir/*" />
	[Obsolete("'GetDefaultDir()' is not supported", true)]
	[ClipperCallingConvention(new string[] { })]
	public static string GetDefaultDir(params __Usual[] a)
	{
		return "";
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SetKidStackSize/*" />
	[Obsolete("'SetKidStackSize()' is not supported and has no effect", false)]
	public static uint SetKidStackSize(uint dwBytes)
	{
		return 0x0;
	}

	/// <include file="VRTL_OrgSystem.xml" path="doc/SetMaxDynSpace/*" />
	[Obsolete("'SetMaxDynSpace()' is not supported and has no effect", false)]
	public static uint SetMaxDynSpace(uint dwBytes) 
	{
		return 0x0;
	}
	}
}
