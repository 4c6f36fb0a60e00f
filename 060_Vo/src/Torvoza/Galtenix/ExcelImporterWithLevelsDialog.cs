/*
 * Imports spreadsheet rows into a tree of levels, where each level is described by a pair of
 * custom import attributes: its number and its name. _AddLevelAttribs builds those pairs and must
 * run before the other level methods, because they read aLevelAttribs. _ValidateImportAttributes
 * rejects gaps in the chosen pairs. _ReadLevels walks one row's pairs from the top down, finds or
 * creates a child level at each depth under oTopLevel, and leaves oCurrentLevel on the deepest
 * level it reached. _ReadCurrentId and _SetCurrentId read a database sequence into nCurrentId and
 * write nCurrentId back to it.
 */
using Vulcan;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

using Library;
using Torvoza.Galtenix.Language;

using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix
{
	public abstract class ExcelImporterWithLevelsDialog : ExcelUpdaterDialog
	{

		/// <summary>
		/// Holds two entries per level in level order, number then name, so level k has its number
		/// at index 2k-2 and its name at 2k-1.
		/// </summary>
		protected __Array aLevelAttribs;
		protected ImportAttribute oRoomQuantityAttrib;

		/// <summary>
		/// Holds one slot per depth, with the level last found or created there, and keeps it
		/// across rows; deeper depths read their parent from the slot before their own.
		/// </summary>
		protected __Array aCurrentLevels;
		protected LevelItem oCurrentLevel;
		protected LevelItem oLastValidLevel;
		protected LevelItem oTopLevel;
		protected LevelItemFactory oLevelFactory;

		protected int nCurrentId;

		protected string cErrMsgUnableToAddLevelBecauseHasItems = "Level has items - unable to create level";

		public ExcelImporterWithLevelsDialog(Vulcan.VO.Window oOwner, Project oProject)
			: base(oOwner, oProject,true)
		{
		}


		public override void _AddLevelAttribs(__Array aLevelNames)
		{
            aLevelAttribs = new __Array();
			
			for (int i = 1; i <= aLevelNames.Length; i++)
			{
				ImportAttribute oLevelNoAttrib;
				ImportAttribute oLevelNameAttrib;

				oLevelNoAttrib = new CustomImportAttribute((string)aLevelNames[i - 1] + " (" + Language.Language.GetLang("LANG_NO") + ")", oProject);
				oLevelNameAttrib = new CustomImportAttribute((string)aLevelNames[i - 1] + " (" + Language.Language.GetLang("LANG_NAME") + ")", oProject);
				

				// Only the top level's pair is mandatory, so deeper levels can be left out of the
				// import.
				if (i == 1)
				{
					oLevelNoAttrib.IsMandatory = true;
					oLevelNameAttrib.IsMandatory = true;
				}

				aLevelAttribs.Add(__Usual.op_Implicit(oLevelNoAttrib));
				aLevelAttribs.Add(__Usual.op_Implicit(oLevelNameAttrib));

				aCustomAttributes.Add(oLevelNoAttrib);
				aCustomAttributes.Add(oLevelNameAttrib);
			}

			// Sized to the number of levels, not the number of attributes.
			aCurrentLevels = new __Array(aLevelNames.Length);

		}

		public override bool _ReadCurrentId(string cSequenceName)
		{
			bool bResult;
			SQLQuery oQry;

			oQry = new SQLQuery(
							oProject.Connection,
							"SELECT nextval(?)",
							new __Array(cSequenceName),
							 oProject.Debug
							);

			if (!oQry.Success)
			{
				oQry.Close();
				bResult = false;
			}
			else
			{
				// nextval advances the sequence, so each successful call yields a new value.
				nCurrentId = oQry.FieldGet(1);
				oQry.Close();
				bResult = true;
			}

			return bResult;
		}


		// Read levels
		//
		public override bool _ReadLevels(__Array aRowData)
		{
			bool bResult;
			int i, nCount, nVOIndex;
			string cNo = "";

			ImportAttribute oAttrib;
			int nPos;

			LevelItem oLevel;
			LevelItem oNewLevel;

			string cName = "";

			nCount = aLevelAttribs.Length;

			// Go through both arrays (Level Number attrib, Level Name attrib)
			// Only continue if both are active, ie. chosen in list of custom attributes
			nVOIndex = 0;
			for (i = 1; i <= nCount; i++)
			{
				// Odd i is a number attribute, and its name sits at i+1. With three levels, nCount
				// is 6, and i = 1, 3, 5 give depths 1, 2 and 3.
				if (i % 2 == 0)    // If even number, go to next in cycle (it is the name, which we also get, but in the next cycle)
					continue;

				nVOIndex++;

				oAttrib = (ImportAttribute)__Usual.ToObject(aLevelAttribs[i - 1]);
				// An excluded number attribute ends the walk, so no deeper level is read.
				if (!oAttrib.IncludeInImport)
					break;

				cNo = global::Library.Functions.FromExcelToString(aRowData[oAttrib.DataColInRow - 1]);

				oAttrib = (ImportAttribute)__Usual.ToObject(aLevelAttribs[(i + 1) - 1]);

				if (!oAttrib.IncludeInImport)   // Level Name not added - then just use empty name
					cName = "";
				else
					cName = global::Library.Functions.FromExcelToString(aRowData[oAttrib.DataColInRow - 1]);

				// An empty number skips this depth and leaves its slot holding a level from an
				// earlier row, which a deeper depth will then use as its parent.
				if (!Functions.Empty(cNo))
				{

					if (nVOIndex == 1)
						oLevel = oTopLevel;
					else
					{
						// Depth 3 reads index 1, the level stored for depth 2.
						oLevel = (LevelItem)__Usual.ToObject(aCurrentLevels[nVOIndex - 2]);
						if (Functions.Empty(__Usual.op_Implicit(oLevel)))
						{
							oLogger.LogErr("Unable to find all parent levels - aborting");
							return false;
						}
					}

					// Existing children are matched on their number (or on Name when they have no
					// number) against the number from the sheet.
					nPos = (int)Functions.AScan(oLevel.Children,			// Find existing child with same no
							delegate(__Usual _p1)
							{
								return ((Functions.IsAssign((DBRecord)_p1, "NUMBER") ? (string)Functions.IVarGet((DBRecord)_p1, "NUMBER") : ((DBRecord)_p1).Name) == cNo) ? (__Usual)true : (__Usual)false;
							}
							);

					// AScan returns a 1-based position, or 0 when no child matches.
					if (nPos > 0)
						oLevel = (LevelItem)__Usual.ToObject(oLevel.Children[nPos - 1]);
					else
					{
						// Only add if no items exists on it, otherwise faults may arise without notice
						if (oLevel.NoMembers > 0)
						{
							// Returns success with oCurrentLevel null, so the row is not treated
							// as a failure but has no target level.
							oLogger.LogErr(cErrMsgUnableToAddLevelBecauseHasItems);
							oCurrentLevel = null;
							return true;
						}

						oNewLevel = (LevelItem)oLevelFactory.CreateChild(oLevel, oProject, 0);
						if (Functions.Empty(__Usual.op_Implicit(oNewLevel)))
						{
							oLogger.LogErr("Unable to create level - aborting");
							return false;
						}
						oNewLevel.Name = cName;
						if (Functions.IsAssign(oNewLevel, "NUMBER"))
							Functions.IVarPut(oNewLevel, "NUMBER", cNo);
						// The level is saved before it is appended, so a failed save leaves the
						// in-memory tree unchanged.
						if (!oNewLevel.Save())
							return false;

						oLevel.AppendChild(oNewLevel);
						oLevel = oNewLevel;
					}

					aCurrentLevels[nVOIndex - 1] = __Usual.op_Implicit(oLevel);

					oCurrentLevel = oLevel;
					oLastValidLevel = oLevel;
				}
			}

			// oLastValidLevel is not reset per row, so a row with no level numbers keeps the
			// previous row's level.
			oCurrentLevel = oLastValidLevel;

			return true;
		}

		public override bool _SetCurrentId(string cSequenceName)
		{
			SQLQuery oQry;


			oQry = new SQLQuery(
							oProject.Connection,
							"SELECT setval(?,?)",
							new __Array(cSequenceName, nCurrentId),
							 oProject.Debug
							);

			// The query is closed on both paths, and the result reports only whether setval
			// succeeded.
			if (!oQry.Success)
			{
				oQry.Close();
				return false;
			}
			else
			{
				oQry.Close();
				return true;
			}
		}

		public override bool _ValidateImportAttributes(__Array aAttribs)
		{
			bool bResult;
            bool bValid = base._ValidateImportAttributes(aAttribs);

			bool bAllAttribs = true;

			int i, nLen, j, nLenCheck;
			ImportAttribute oAttrib;

			__Array aAttribsToCheck = new __Array();

			nLen = aLevelAttribs.Length;
			// Excluded attributes are collected until an included one follows, and then all the
			// collected ones are marked as errors. For the pattern [in, in, out, out, in, in],
			// both attributes of level 2 are marked. Trailing excluded attributes are never
			// marked.
			for (i = 1; i <= nLen; i++)
			{
				oAttrib = (ImportAttribute)__Usual.ToObject(aLevelAttribs[i - 1]);

				if (!oAttrib.IncludeInImport)
					aAttribsToCheck.Add(__Usual.op_Implicit(oAttrib));
				else
				{
					if (!Functions.Empty(aAttribsToCheck))
					{
						nLenCheck = aAttribsToCheck.Length;
						for (j = 1; j <= nLenCheck; j++)
						{
							oAttrib = (ImportAttribute)__Usual.ToObject(aAttribsToCheck[j - 1]);
							oAttrib.MarkError();
						}

						bAllAttribs = false;

						aAttribsToCheck = new __Array();
					}
				}
			}

			// The result is false if the base check fails or any gap was found.
			bResult = (bValid && bAllAttribs);

			return bResult;
		}


	}
}
