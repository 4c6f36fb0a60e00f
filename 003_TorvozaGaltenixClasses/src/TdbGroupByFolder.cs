/*
 * A tree folder whose children are produced by a TdbGroupByFolderFactory. It holds three filters:
 * contract, system classification and file folder. A filter left unset is taken from the nearest
 * ancestor that is also a group folder, so a limit chosen at one level applies to everything
 * beneath it. The factories read these filters when building queries, and the file and suggestion
 * lookups of subclasses read them too.
 */
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGroupByFolder : TdbFolder
	{
		public TdbGroupByFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}


		#region Private variables
		/// <summary>
		/// For the three limits, an empty string or 0 means "not set here".
		/// </summary>
		protected TdbGroupByFolderFactory oFactory;
		protected string cLimitToContract;
		protected int nLimitToSystemClassification;
		protected int nLimitToFileFolder;
		#endregion

		#region Overridden methods
		/// <summary>
		/// Offers only the refresh action, id 1271, labelled with the localized text plus " F5".
		/// </summary>
		public override Array ContextMenuAIDs
		{
			get
			{
				return new Array(new Array(1271, Languages.Language.GetLang("LANG_REFRESH") + " F5", true));
			}
		}
		#endregion

		
		#region Properties
			public virtual string LimitToContract
			{
				set
				{
					cLimitToContract = value;
				}
				// The folder's own non-empty value wins; otherwise the parent group folder is
				// asked, recursively; outside such folders the result is "". Example: a contract
				// folder set to "C1" makes every classification folder beneath it return "C1".
				get
				{
					string cLimitToContract = "";

					if (!Functions.Empty(this.cLimitToContract))
					{
						cLimitToContract = this.cLimitToContract;
					}
					else if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oParent), "TDBGROUPBYFOLDER"))
					{
						TdbGroupByFolder oGroupFolder = (TdbGroupByFolder)oParent;
						cLimitToContract = oGroupFolder.LimitToContract;
					}
					else
					{
						cLimitToContract = "";
					}

					return cLimitToContract;
				}
			}


			public override LevelItemFactory Factory
			{
				set
				{
					// The cast throws if a factory of another kind is assigned, so children of
					// group folders must be built by group-by factories.
					oFactory = (TdbGroupByFolderFactory)value;
				}
				get
				{
					LevelItemFactory oFactory;

					oFactory = this.oFactory;

					return oFactory;
				}
			}
			
			public override string Label
			{
				get
				{
					string cLabel;

					cLabel = cName;

					return cLabel;
				}
			}

			
			[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
			public override Array GetFiles(params Vulcan.__Usual[] a)
			{
				Array aFiles;

				//If 1, the only item we have is a DummyLevelItem, so return empty array
				if (Functions.ALen(aChildren) == 1 && Functions.IsInstanceOfUsual(aChildren[0], "DUMMYLEVELITEM"))
				{
					aFiles = new Array();
				}
				else
				{
					aFiles = aChildren;
				}

				return aFiles;
			}

			/// <summary>
			/// This base version logs a warning and suggests nothing; TdbSystemClassificationFolder
			/// overrides it.
			/// </summary>
			[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
			public virtual Array GetSuggestionForTdbItems(params Vulcan.__Usual[] a)
			{
				global::Library.Functions.DebugOutput("WARNING - must be implemented by subclasses");
				return new Array();
			}
			
			public virtual int LimitToFileFolder
			{
				set
				{
					nLimitToFileFolder = value;
				}
				get
				{
					int nLimitToFileFolder;

					// Same fallback as LimitToContract. Because 0 counts as empty, a folder cannot
					// set 0 to cancel a limit inherited from above.
					if (!Functions.Empty(this.nLimitToFileFolder))
					{
						nLimitToFileFolder = this.nLimitToFileFolder;
					}
					else if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oParent), "TDBGROUPBYFOLDER"))
					{
						TdbGroupByFolder oGroupFolder = (TdbGroupByFolder)oParent;
						nLimitToFileFolder = oGroupFolder.LimitToFileFolder;
					}
					else
					{
						nLimitToFileFolder = 0;
					}

					return nLimitToFileFolder;
				}
			}

			
			public virtual int LimitToSystemClassification
			{
				set
				{
					nLimitToSystemClassification = value;
				}
				get
				{
					int nLimitToSystemClassification;

					if (!Functions.Empty(this.nLimitToSystemClassification))
					{
						nLimitToSystemClassification = this.nLimitToSystemClassification;
					}
					else if (Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oParent), "TDBGROUPBYFOLDER"))
					{
						TdbGroupByFolder oGroupFolder = (TdbGroupByFolder)oParent;
						nLimitToSystemClassification = oGroupFolder.LimitToSystemClassification;
					}
					else
					{
						nLimitToSystemClassification = 0;
					}

					return nLimitToSystemClassification;
				}
			}

			
			public override string ParentStrId
			{
				get
				{
					string cParentStrId;

					if (Functions.Empty(Vulcan.__Usual.op_Implicit(oParent)))
					{
						// Returns the marker "ERROR" instead of throwing when no parent is set.
						global::Library.Functions.DebugOutput("ERROR: empty parent");
						cParentStrId = "ERROR";

					}
					else
					{
						cParentStrId = oParent.StrId;
					}

					return cParentStrId;
				}
			}

			public override string StrId
			{
				get
				{
					string cStrId;

					// Example: nID 42 yields "tgbf42".
					cStrId = "tgbf" + Functions.AsString(nID);

					return cStrId;
				}
			}
			
			public override int TreeImageIndex
			{
				get
				{
					int nTreeImageIndex = 1;
					
					return nTreeImageIndex;
				}
			}
			#endregion
	}
}
