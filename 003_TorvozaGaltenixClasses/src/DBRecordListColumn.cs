/*
 * Describes one column of a record list: what it reads, how wide it is, whether it is shown or
 * editable, and how its values turn into text. Settings arrive as a positional argument list in
 * the constructor, which also keeps the starting width and include option so
 * RestoreDefaultSettings can return to them. The include option drives both ShowCol and
 * CanBeEdited, and Type selects both the alignment in LVC_ALIGN and the formatting branch in
 * FormatTextValue.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Library;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.View;
using Vo.Library;
namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public partial class DBRecordListColumn : AbstractAttributeClass
	{
		/// <summary>
		/// A list column: its label, the variable, access or method it reads (cVar, of kind nVarType,
		/// with cVarExtra and uParam), width, format type, include option and permission group.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "cName", "cVar", "nVarType", "cVarExtra", "uParam", "nWidth", "cType", "nIncludeOption", "nPermissionGroup" })]
		public DBRecordListColumn(params Usual[] a) : base(null, ArgText(a, 0))
		{
			// Positions follow the ClipperCallingConvention names. A missing or NIL argument
			// becomes "" or 0, and a missing uParam stays NIL.
			cVar = ArgText(a, 1);
			nVarType = ArgInt(a, 2);
			cVarExtra = ArgText(a, 3);
			uParam = a.Length > 4 ? a[4] : Usual._NIL;
			nWidth = ArgInt(a, 5);
			cType = ArgText(a, 6);
			nIncludeOption = ArgInt(a, 7);
			nPermissionGroup = ArgInt(a, 8);
			// The starting width and include option are kept for RestoreDefaultSettings.
			nWidthOrg = nWidth;
			nIncludeOptionOrg = nIncludeOption;
		}

		private static string ArgText(Usual[] a, int i)
		{
			// Reads position i only if the caller passed that many arguments and it is not NIL,
			// else "". For example, a call with three arguments leaves cVarExtra empty.
			return a.Length > i && !a[i].IsNil ? AsString(a[i]) : "";
		}

		private static int ArgInt(Usual[] a, int i)
		{
			// Same rule as ArgText with 0 as the fallback; a non-NIL value is cast to int.
			return a.Length > i && !a[i].IsNil ? (int)a[i] : 0;
		}


		protected string cVar;
		protected int nVarType;
		protected string cVarExtra;
		public Usual uParam;
		protected int nWidth;
		protected int nPosition;
		protected string cType;
		protected int nIncludeOption;
		protected int nPermissionGroup;
		protected int nWidthOrg;
		protected int nIncludeOptionOrg;
		public virtual Symbol NameSym
		{ 
			get
			{
				Symbol sVarName;
				string cVarName = "";
				// For nVarType above zero the symbol joins cVar, cVarExtra and uParam with
				// underscores. For example, cVar "Price", extra "Net" and uParam 2 give
				// Price_Net_2, and an object uParam contributes its class name. Otherwise cVar
				// alone becomes the atom.
				if ((nVarType > 0))
				{
					cVarName = cVar + ((Empty(cVarExtra) ? 0 : 1) == 0 ? "" : "_") + cVarExtra;
					if ((Empty(uParam) ? 0 : 1) != 0)
					{
						cVarName = cVarName + "_";
						if ((IsObject(uParam) ? 0 : 1) != 0)
						{
							cVarName = cVarName + AsString(uParam);
						}
						else
						{
							cVarName = cVarName + AsString(ClassName(( object )Usual.ToObject(uParam)));
						}
					}
					sVarName = String2Symbol(cVarName);
				}
				else
				{
					sVarName = String2Atom(cVar);
				}
				return sVarName;
			}
		}

		public bool IsIncluded
		{ 
			get
			{
				bool retVal;
				// Options 1 and 3 are shown, and 3 and 4 are editable (see CanBeEdited), so 3 is
				// the only option that is both.
				retVal = ( nIncludeOption == 1 ) || ( nIncludeOption == 3 );
				return retVal;
			}
		}

		public virtual int LVC_ALIGN
		{ 
			get
			{
				int nAlign;
				if ((( cType == "N" || ( cType == "Price" || ( cType == "R" || ( cType == "I" || cType == "IP" ))) ) ? 0 : 1) != 0)
				{
					nAlign = 0;
				}
				else
				{
					nAlign = 1;
				}
				return nAlign;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public virtual DBRecordListColumn Clone( params Usual[] aArgs)
		{
			if ((( IsInstanceOfUsual(new Usual(( object )this),"DBRECORDLISTCOLUMN") ? 0 : 1 ) != 0))
			{
				Usual[] aWarningArgs = new Usual[1];
				aWarningArgs[0] = ( Usual) "ERROR - must be overwritten by all subclasses";
				DebugOutput(aWarningArgs);
			}
			// The clone is built from the current width and include option, so its saved defaults
			// are these current values rather than this column's originals.
			Usual[] aCloneArgs = new Usual[9];
			aCloneArgs[0] = cName;
			aCloneArgs[1] = cVar;
			aCloneArgs[2] = nVarType;
			aCloneArgs[3] = cVarExtra;
			aCloneArgs[4] = uParam;
			aCloneArgs[5] = nWidth;
			aCloneArgs[6] = cType;
			aCloneArgs[7] = nIncludeOption;
			aCloneArgs[8] = nPermissionGroup;
			return new DBRecordListColumn(aCloneArgs);
		}

		public virtual string Type
		{ 
			get
			{
				string retVal;
				retVal = cType;
				return retVal;
			}
		}

		public virtual bool CanBeEdited
		{ 
			get
			{
				bool retVal;
				retVal = ( nIncludeOption == 4 ) || ( nIncludeOption == 3 );
				return retVal;
			}
		}

		public virtual int IncludeOption
		{ 
			get
			{
				int retVal;
				retVal = nIncludeOption;
				return retVal;
			}
			set
			{
				nIncludeOption = value;
			}
		}

		public virtual int VarType
		{ 
			get
			{
				int retVal;
				retVal = nVarType;
				return retVal;
			}
		}

		public virtual int PermissionGroup
		{ 
			get
			{
				int retVal;
				retVal = nPermissionGroup;
				return retVal;
			}
		}

		public virtual bool ShowCol
		{ 
			get
			{
				bool retVal;
				retVal = ( nIncludeOption == 1 ) || ( nIncludeOption == 3 );
				return retVal;
			}
			set
			{
				// Only editable columns (option 3 or 4) can toggle: true sets 3 and false sets 4.
				// Any other option stays as it is and only a debug warning is written.
				if (( nIncludeOption == 4 ) || ( nIncludeOption == 3 ))
				{
					if ((value ? true : false))
					{
						nIncludeOption = 3;
					}
					else
					{
						nIncludeOption = 4;
					}
				}
				else
				{
					DebugOutput(new Usual[]{( Usual )"WARNING - unable to change status - org type: ",( Usual )nIncludeOption});
				}
			}
		}

		public virtual Symbol Var
		{ 
			get
			{
				Symbol sVar;
				sVar = String2Atom(cVar);
				return sVar;
			}
			set
			{
				cVar = Symbol2String(value);
			}
		}

		public virtual Symbol VarExtra
		{ 
			get
			{
				Symbol sVarExtra;
				sVarExtra = String2Symbol(cVarExtra);
				return sVarExtra;
			}
		}

		public virtual int Width
		{ 
			get
			{
				int retVal;
				retVal = nWidth;
				return retVal;
			}
			set
			{
				nWidth = value;
			}
		}

		public virtual string FormatTextValue(Usual uVal)
		{
			string cRet;
			string cRetVal = "";
			// NIL or null gives an empty string. Any other value whose formatted text comes out
			// empty is returned as a single space.
			if ((( uVal == Usual._NIL ) || ( ( uVal == new Usual(( object )null) ) || ( uVal == new Usual(( object )null) ) )) ? true : false)
			{
				cRet = string.Empty;
			}
			else
			{
				if ((Type == "I") ? true : false)
				{
					cRetVal = FormatIntegerString(uVal);
				}
				else
				{
					if ((Type == "N") ? true : false)
					{
						cRetVal = FormatNumberString(uVal);
					}
					else
					{
						if ((Type == "Price") ? true : false)
						{
							cRetVal = FormatPriceString(uVal);
						}
						else
						{
							if ((Type == "D") ? true : false)
							{
								// A date column already holding a string is passed through
								// unchanged.
								if ((__InternalSend(uVal,"GetType") == new Usual(( object )typeof(string))) ? true : false)
								{
									cRetVal = AsString(uVal);
								}
								else
								{
									cRetVal = FormatDateString(uVal);
								}
							}
							else
							{
								// This branch also catches any DateTime value whatever the column
								// type, as long as the type is not I, N, Price or D.
								if ((Type == "DT" || ( __InternalSend(uVal,"GetType") == new Usual(( object )typeof(DateTime)) ) ) ? true : false)
								{
									if ((__InternalSend(uVal,"GetType") == new Usual(( object )typeof(string))) ? true : false)
									{
										cRetVal = AsString(uVal);
									}
									else
									{
										cRetVal = ((DateTime) Usual.ToObject(uVal)).FormatDateTimeString(true);
									}
								}
								else
								{
									// Logical values become the localized yes or no text. Anything
									// else becomes its string form with CR LF pairs replaced by
									// semicolons, which keeps the cell on one line.
									if ((IsLogic(uVal)) ? true : false)
									{
										string cTheLangUpperCase = "";
										if ((uVal) ? true : false)
										{
											cTheLangUpperCase = Language.GetLang("LANG_YES");
										}
										else
										{
											cTheLangUpperCase = Language.GetLang("LANG_ANSWER_NO");
										}
										cRetVal = cTheLangUpperCase;
									}
									else
									{
										Usual[] aStrTranArgs = new Usual[3];
										aStrTranArgs[0] = AsString(uVal);
										aStrTranArgs[1] = ( Usual) "\r\n";
										aStrTranArgs[2] = ( Usual) ";";
										cRetVal = StrTran(aStrTranArgs);
									}
								}
							}
						}
					}
				}
				if ((Empty(cRetVal) ? 1 : 0) != 0)
				{
					cRetVal = " ";
				}
				cRet = cRetVal;
			}
			return cRet;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public virtual void RestoreDefaultSettings( params Usual[] aArgs)
		{
			nWidth = nWidthOrg;
			nIncludeOption = nIncludeOptionOrg;
		}
	}
}
