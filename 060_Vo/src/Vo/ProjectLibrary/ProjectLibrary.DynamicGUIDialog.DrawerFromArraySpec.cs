/*
 * Builds a DynamicGUIDrawer from parallel arrays, where each label yields one element whose kind
 * comes from the matching type code. Types must match labels one to one, while defaults, widths
 * and character widths may be shorter or empty but never longer. Each element gets its size, field
 * spec and default. It is then added to the drawer as a labelled row or, for grid dialogs, into
 * one flat list of label and element pairs. Errors are printed and null is returned.
 */
using Vulcan;
using Vulcan.VO;
using static VulcanVOWin32APILibrary.Functions;
using System;
using Vo.Library;
using Languages;
using Array = Vulcan.__Array;
using Functions = VulcanRTFuncs.Functions;
namespace Vo.ProjectLibrary
{
	#pragma warning disable 219

	#region defines

	#endregion

	#region Structures

	#endregion

	public partial class DynamicGUIDialog
	{

		public virtual DynamicGUIDrawer _GetDrawerFromArraySpec(int nDialogType, Array aLabels, Array aTypes, Array aDefault, Array aWidths, Array aCharacterWidths)
		{
			Vulcan.VO.Dimension oElementDimension = null;
			GUIElement oGuiElem = null;
			DynamicGUIDrawer result;
			uint n,lMax,lMaxDefXwiths,lMaxXwidths,lMaxXcharWidths;
			FieldSpec oNumericWidth;
			DynamicGUIDrawer oDrawer ;
			Array aDataGUIElementsForPanel = new Array(new Vulcan.__Usual[]{} );
			string sType = "";
			lMax = Functions.ALen(aLabels); // number of labels will determine number of drawn elements
			lMaxDefXwiths = Functions.ALen(aDefault);
			lMaxXwidths = Functions.ALen(aWidths);
			lMaxXcharWidths = Functions.ALen(aCharacterWidths);
			// The dialog's result array is sized to the label count here, before validation, so
			// Values returns these NIL entries until OK replaces them.
			aValues = Functions.ArrayCreate( lMax );
			if (lMax != Functions.ALen(aTypes))
			{
				Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! number of labels and types must match.");
				result = null;
			}
			else if (lMaxDefXwiths > lMax)
			{
				Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! default values must be empty or fewer elements than the lables.");
				result = null;
			}
			else if (lMaxXwidths > lMax)
			{
				Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! width values must be empty or fewer elements than the lables.");
				result = null;
			}
			else if (lMaxXcharWidths > lMax)
			{
				Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Element character width values must be empty or fewer elements than the lables.");
				result = null;
			}
			else
			{
				oDrawer = new DynamicGUIDrawer();
				for(n=1;n<=lMax;n++) 
				{
					sType = (string)aTypes[(int)n-1];
					// For every type except 'd' and 'D', a non-empty width entry n gives an
					// element that wide and 20 high; otherwise null is passed as the size.
					if ((sType != "D")&&(sType != "d"))
					{
						if ((lMaxXwidths>=n)&&(!Functions.Empty(aWidths[(int)n-1])))
						{
							oElementDimension = new Vulcan.VO.Dimension(aWidths[(int)n-1],20);
						}
						else
						{
							oElementDimension = null;
						}
					}
					var lAutoInsertLabels = true;
					var lAutoSetDefaultValues = true;
					bool lAddDirectlyToPanel = false;
					if (sType == "C"||sType == "PW")
					{
						if (sType == "C")
						{
							oGuiElem = new GUIElementText(new Vulcan.__Usual[]{oElementDimension});
						}
						else
						{
							oGuiElem = new GUIElementPassword(new Vulcan.__Usual[]{oElementDimension});
						}
						// A character width, when given, is applied through a 'C' field spec.
						if ((lMaxXcharWidths>=n)&&(!Functions.Empty(aCharacterWidths[(int)n-1])))
						{
							oGuiElem.FieldSpec = new FieldSpec(new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("TEXTFIELD"),"","",""), "C", aCharacterWidths[(int)(n)-1]);
						}
						lAddDirectlyToPanel = true;
					}
					else if (sType == "l" || sType == "L")
					{
						oGuiElem = new GUIElementLogical();
					}
					else if (sType == "N" ) 
					{
						// A two-entry array gives length and decimals, and a single number gives
						// the length with 2 decimals; any other value is an error. With no entry
						// at all, the field is 12 long with 2 decimals.
						if (lMaxXcharWidths>=n)
						{
							if (Functions.UsualType(aCharacterWidths[(int)n-1])==5u)
							{
								if (Functions.ALen((Array)aCharacterWidths[(int)n-1])!=2)
								{
									Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! Array in aCharacterWidths[" + n.ToString() + "] has to have 2 elements");
									return null;
								}
								oNumericWidth = new FieldSpec(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + n.ToString()),"","",""), "N", aCharacterWidths[(int)(n)-1,0], aCharacterWidths[(int)(n)-1,1]);
							}
							else if (Functions.UsualType(aCharacterWidths[(int)n-1])==1u)
							{
								oNumericWidth = new FieldSpec(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + n.ToString()),"","",""), "N", aCharacterWidths[(int)(n)-1], 2);
							}
							else
							{
								Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! aCharacterWidths[" + n.ToString() + "] has to be an array or an int");
								return null;
							}
						}
						else
						{
							oNumericWidth = new FieldSpec(new Vulcan.VO.HyperLabel(Functions.String2Symbol("N-" + n.ToString()),"","",""), "N", 12, 2);
						}
						oGuiElem = new GUIElementNumeric( Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, oNumericWidth, oElementDimension);
					}
					else if (sType == "I" )
					{
						// Integer fields are 9 digits with no decimals and are 45 by 20 when no
						// width was given.
						if (Functions.Empty(oElementDimension))
						{
							oElementDimension = new Vulcan.VO.Dimension(45, 20);
						}
						oGuiElem = new GUIElementNumeric(9, 0, __Usual.op_Implicit((object)null),  oElementDimension, "");
					}
					else if ( sType == "P" )
					{
						oGuiElem = new GUIElementDateTimePicker();
					}
					else if ( sType == "d" )
					{

						// Fixed text shows the label itself, so no separate label is added. Its
						// width entry, if not empty, must be a two-entry array of width and
						// height.
						if (lMaxXwidths>=n) // If width given
						{
							if ((!Functions.Empty(aWidths[(int)n-1]))&&!Functions.IsArray(aWidths[(int)n-1]))
							{
								Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
								return null;
							}
							else if (!Functions.Empty(aWidths[(int)n-1]))
							{
								oElementDimension  = new Vulcan.VO.Dimension(aWidths[(int)n-1,0],aWidths[(int)n-1,1]);
							}
							else
							{
								oElementDimension = null;
							}
						}
						else
						{
							oElementDimension = null;
						}

						oGuiElem = new GUIElementFixedText (aLabels[(int)n-1], oElementDimension);
						lAutoInsertLabels = false;
					}
					else if ( sType == "CB" )
					{
						// default for comboboxes must be given and must be given as type array
						if ((lMaxDefXwiths<n)||!Functions.IsArray(aDefault[(int)n-1]))
						{
							Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error - default value to type 'CB' bust be given and be of type array");
							return null;
						}

						// The default array is handed to the combobox constructor, so it is not
						// set again as DefaultVal below.
						oGuiElem = new GUIElementComboBox(aDefault[(int)n-1],4,oElementDimension);
						lAutoSetDefaultValues = false;
						lAddDirectlyToPanel = true;
					}
					else if ( sType == "D")
					{
						// Uses the same rule as 'd' that a non-empty width must be an array, but
						// passes the entry itself to the element; with no width entry it gets NIL.
						if (lMaxXwidths>=n)
						{
							if ((!Functions.Empty(aWidths[(int)n-1]))&&!Functions.IsArray(aWidths[(int)n-1]))
							{
								Functions.QOut(@"DynamicGUIDialog:_GetDrawerFromArraySpec() :: Error! If size spesified for type 'd' or 'D' an array must be used");
								return null;
							}
							else if (!Functions.Empty(aWidths))
							{
								oGuiElem = new GUIElementMultiLine (aWidths[(int)n-1], 2);
							}
						}
						else
						{
							oGuiElem = new GUIElementMultiLine(Vulcan.__Usual._NIL,2);
						}
					}
					else
					{
						// An unknown type code skips that element and its label, and building
						// continues.
						global::Library.Functions.DebugOutput("ERROR: Type not supported");
						continue;
					}
					
					// Defaults apply by position. For example, labels {"Name","Age"} with defaults
					// {"Bob"} give Name the default Bob and Age none, since only one default
					// exists.
					if ((lAutoSetDefaultValues)&&(lMaxDefXwiths>=n))
					{
						oGuiElem.DefaultVal = aDefault[(int)n-1];
					}
					// Special cases of panel element alignment
					if (nDialogType==1)
					{
						if (lAddDirectlyToPanel)
						{
							oGuiElem.OwnerAlignment = 1152u;
						}
						if (lAutoInsertLabels)
						{
							oDrawer.Add(aLabels[(int)n-1], __Usual.op_Implicit(oGuiElem));
						}
						else
						{
							oDrawer.Add(__Usual.op_Implicit(oGuiElem));
						}
					}
					else // This is for grid panels
					{
						if ( lAutoInsertLabels )
						{
							Functions.AAdd(aDataGUIElementsForPanel, __Usual.op_Implicit(new GUIElementFixedText(aLabels[(int)n-1])) );
						}
						Functions.AAdd(aDataGUIElementsForPanel, __Usual.op_Implicit(oGuiElem));
					}
				}
				// Only type 2 hands that flat array to the drawer as a single entry.
				if (nDialogType == 2)
				{
					oDrawer.Add(aDataGUIElementsForPanel);
				}
				result = oDrawer;
			}
			return result;
		}

	}
}
