/*
 * Holds the settings for loading level items: extra query parameters, limit item parameters with a
 * flag for their order relative to the extra ones, an extra WHERE text, a project-id flag and the
 * project. In this class Create, CreateChild and GetAll return null and Query is empty, so no
 * items or SQL come from this class itself.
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
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class LevelItemFactory
	{
		// Properties section
		protected Array aExtraParams;
		private Array aLimitItemParams;
		private bool lLimitItemParamsBeforeExtraParams;
		protected Project oProject;
		protected string cExtraWhere;
		/// <summary>
		/// A public field, on by default, that is set directly rather than through a property.
		/// </summary>
		public bool lProjectIDParam;
		public virtual LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			return null;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[]{
		"oParent", 
		"oProject", 
		"nType"})]
		public virtual LevelItem CreateChild( params Usual[] aArgs)
		{
			//				PCount == 1 => oParent
			//				PCount == 2 => oParent, oProject
			//				PCount == 3 => oParent, oProject, nType
			LevelItem oLevelItem;
			if (!(aArgs == null) && aArgs.Length > 0)
			{
				Usual uParent = aArgs[0];
				if (aArgs.Length > 1)
				{
					Usual uProject = aArgs[1];
					if (aArgs.Length > 2)
					{
						Usual nType = aArgs[2];
					}
				}
			}
			oLevelItem = null;
			return oLevelItem;
		}

		/// <summary>
		/// ExtraParams and LimitItemParams hand out and take the array object itself, so a caller
		/// changing the returned array changes this factory's parameters.
		/// </summary>
		public  Array ExtraParams
		{ 
			get
			{
				Array retVal;
				retVal = aExtraParams;
				return retVal;
			}
			set
			{
				aExtraParams = value;
			}
		}

		public bool LimitItemParamsBeforeExtraParams
		{ 
			get
			{
				bool retVal;
				retVal = lLimitItemParamsBeforeExtraParams;
				return retVal;
			}
			set
			{
				lLimitItemParamsBeforeExtraParams = value;
			}
		}

		public  Array LimitItemParams
		{ 
			get
			{
				Array retVal;
				retVal = aLimitItemParams;
				return retVal;
			}
			set
			{
				aLimitItemParams = value;
			}
		}

		public virtual string ExtraWhere
		{ 
			get
			{
				string retVal;
				retVal = cExtraWhere;
				return retVal;
			}
			set
			{
				cExtraWhere = value;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public virtual LevelItem GetAll( params Usual[] aArgs)
		{
			return null;
		}

		public LevelItemFactory()
		{
			// Both constructors start with empty parameter arrays, no extra WHERE text, limit
			// items placed after extra params and the project-id parameter on. Only the second
			// constructor sets the project.
			aExtraParams = new Array(new Usual[]{});
			aLimitItemParams = new Array(new Usual[]{});
			lLimitItemParamsBeforeExtraParams = false;
			cExtraWhere = "";
			lProjectIDParam = true;
		}

		public LevelItemFactory(Project oProject)
		{
			aExtraParams = new Array(new Usual[]{});
			aLimitItemParams = new Array(new Usual[]{});
			lLimitItemParamsBeforeExtraParams = false;
			cExtraWhere = "";
			lProjectIDParam = true;
			this.oProject = oProject;
		}

		public virtual Project Project
		{ 
			get
			{
				Project oProject;
				oProject = this.oProject;
				return oProject;
			}
			set
			{
				oProject = value;
			}
		}

		public virtual string Query
		{ 
			get
			{
				string cQuery;
				cQuery = "";
				return cQuery;
			}
		}
	}
}
