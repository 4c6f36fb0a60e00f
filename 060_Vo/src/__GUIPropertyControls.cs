/*
 * Property editor windows that check or reshape field settings before handing them to
 * FieldEditorPropWindow. The numeric window blocks Save for an empty picture or certain brace
 * patterns. The radio window turns a field's DataEnum array into multiline text, one entry per
 * line, with "§§§" between the two parts of a pair. It parses that text back on Save and replaces
 * DataEnum only when the result differs, keeping the first non-empty list in OriginalDataEnum.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using static VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class NumericFieldPropertyWindow : FieldEditorPropWindow
{
	protected GUIElementText oElem;

	public override bool Save(params __Usual[] args)
	{
		string cPicture = (string)oElem.Control.TextValue;
		// Rejects empty text, any "{n}" with n from 3 to 9, and any "{n,m}" with n from 1 to 9.
		// For example, "{2}" passes, while "{5}" and "{1,2}" are refused.
		if (Empty((__Usual)cPicture) || Regex.IsMatch(cPicture, "\\{[3-9]\\}") || Regex.IsMatch(cPicture, "\\{[1-9],[0-9]\\}"))
		{
			Library.Functions.ErrorMsgBox("", Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_NUMMERICPICTURE"), this);
			return false;
		}
		return base.Save(new __Usual[0]);
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RadioFieldPropertyWindow : FieldEditorPropWindow
{
	protected GUIElementMultiLine oDCElems;

	public override bool Load(DBRecord oItem, bool lForceReload)
	{
		if (oItem != null)
		{
			FieldCache oField = (FieldCache)oItem;
			__Array aData = oField.DataEnum;
			int aLen = (int)ALen(aData);
			int i = 1;
			string cTemp = "";
			while (i <= aLen)
			{
				if (IsArray(aData.__GetElement(i - 1)))
				{
					// A nested array is written as its first and second elements joined by the
					// marker. For example, {{"1","Yes"},"No"} becomes "1 §§§ Yes" and "No" on
					// separate lines, with no trailing line break.
					cTemp += AsString(aData.__GetElement(new int[] { i - 1, 0 })) + " §§§ " + AsString(aData.__GetElement(new int[] { i - 1, 1 }));
				}
				else
				{
					cTemp += AsString(aData.__GetElement(i - 1));
				}
				if (i < aLen)
				{
					cTemp += "\r\n";
				}
				i++;
			}
			oDCElems.Control.TextValue = cTemp;

			// A GuiNum outside 1..7 is reset to 1 before base.Load reads the record.
			if (oField.GuiNum < 1 || oField.GuiNum > 7)
			{
				oField.GuiNum = 1;
			}
		}
		return base.Load(oItem, lForceReload);
	}

	public override bool Save(params __Usual[] args)
	{
		FieldCache oField = null;
		__Array aValue;
		string cValue;
		MultiLineEdit oMle = (MultiLineEdit)oDCElems.Control;

		if (oItem != null)
		{
			oField = (FieldCache)oItem;
		}

		// Counts back from the last line, dropping trailing blank lines. The first non-blank line
		// stops the count, so blank lines in the middle are kept. Each line is read up to 500
		// characters.
		int nLen = (int)oMle.LineCount;
		int i = nLen;
		while (i >= 1)
		{
			string cTmp = (string)oMle.GetLine(i, 500);
			if (Empty((__Usual)AllTrim(cTmp)))
			{
				nLen--;
			}
			else
			{
				break;
			}
			i--;
		}
		aValue = ArrayCreate((uint)nLen);
		for (i = 1; i <= nLen; i++)
		{
			cValue = AllTrim((string)oMle.GetLine(i, 500));
			int nPos;
			nPos = cValue.IndexOf("§§§");
			// The line is split at the first marker only when the marker is not at position 0. A
			// line that starts with "§§§" is kept as a plain string.
			if (nPos > 0)
			{
				string left, right;
				left = "";
				right = "";
				left = cValue.Substring(0, nPos).Trim();
				right = cValue.Substring(nPos + 3).Trim();

				aValue.__SetElement((__Usual)new __Array(new __Usual[] { left, right }), i - 1);
			}
			else
			{
				aValue.__SetElement((__Usual)cValue, i - 1);
			}
		}
		// Despite its name, lChanged ends true only when the lengths match and every element
		// equals the stored one. Arrays are compared with arrays and strings with strings, and a
		// mixed pair counts as different.
		bool lChanged = false;
		if (ALen(oField.DataEnum) == ALen(aValue))
		{
			lChanged = true;
			for (i = 1; i <= (int)ALen(aValue); i++)
			{
				if (IsArray(oField.DataEnum.__GetElement(i - 1)) && IsArray(aValue.__GetElement(i - 1)))
				{
					if (!Library.Functions.ArrayCompare((__Array)oField.DataEnum.__GetElement(i - 1), (__Array)aValue.__GetElement(i - 1)))
					{
						lChanged = false;
						break;
					}
				}
				else if (!IsArray(oField.DataEnum.__GetElement(i - 1)) && !IsArray(aValue.__GetElement(i - 1)))
				{
					if (__Usual.__InexactNotEquals(oField.DataEnum.__GetElement(i - 1), aValue.__GetElement(i - 1)))
					{
						lChanged = false;
						break;
					}
				}
				else
				{
					lChanged = false;
					break;
				}
			}
		}

		if (!lChanged)
		{
			// OriginalDataEnum is filled only once, from the first non-empty list, before DataEnum
			// is replaced.
			if (!Empty((__Usual)oField.DataEnum) && Empty((__Usual)oField.OriginalDataEnum))
			{
				oField.OriginalDataEnum = oField.DataEnum;
			}
			oField.DataEnum = aValue;
		}

		return base.Save(new __Usual[0]);
	}
}
