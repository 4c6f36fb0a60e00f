/*
 * Base for the factories that fill group folders level by level. A folder is handed over through
 * CreateItemsForLevelItem, which triggers BuildQueryAndParams; the resulting SQL is exposed
 * through Query and its values through aExtraParams. PostCreate then gives each created folder the
 * next-level factory and its parent, so that expanding it builds the following level with filters
 * inherited from the path above.
 */
using VulcanRTFuncs;
using Array = Vulcan.__Array;

namespace Torvoza.Galtenix.Classes
{
	public class TdbGroupByFolderFactory : LevelItemFactory
	{
		#region Private variables
		protected Serial oSerial;
		protected TdbGroupByFolder oCreateItemsForLI;
		protected TdbGroupByFolderFactory oNextLevelFactory;
		protected string cQuery;
		/// <summary>
		/// Subclasses read this while building their queries, so it must be set before
		/// CreateItemsForLevelItem triggers the build.
		/// </summary>
		protected bool lLimitToOnlyDocumentedFolders = false;
		#endregion

		/// <summary>The project and the serial that numbers the created folders (TdbFolderAndMetaFolderTreeWindow._AddViews).</summary>
		public TdbGroupByFolderFactory(Project oProject, Serial oSerial) : base(oProject)
		{
			this.oSerial = oSerial;
		}

		#region Overridden methods
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void BuildQueryAndParams(params Vulcan.__Usual[] a)
		{
			// This base version only clears the parameters and leaves cQuery as it was.
			aExtraParams = new Array();
		}
		#endregion
		
		#region Properties
			public override string Query
			{
				get
				{
					string cQuery;

					cQuery = this.cQuery;

					return cQuery;
				}
			}
			#endregion
		#region public methods
		/// <summary>
		/// Without the parent link, the child's limit getters could not inherit filters from the
		/// folder being expanded.
		/// </summary>
		public virtual void PostCreate(TdbGroupByFolder oLevelItem)
		{
			oLevelItem.Factory = (LevelItemFactory)oNextLevelFactory;
			oLevelItem.Parent = (LevelItem)oCreateItemsForLI;
		}
		#endregion

		#region Properties
			public virtual TdbGroupByFolderFactory NextLevelFactory
			{
				set
				{
					oNextLevelFactory = value;
				}
			}

			public virtual TdbGroupByFolder CreateItemsForLevelItem
			{
				set
				{
					oCreateItemsForLI = value;

					// An empty item builds no query, leaving the previous cQuery and parameters in
					// place.
					if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oCreateItemsForLI)))
					{
						//Build query
						BuildQueryAndParams();
					}
				}
			}

			public virtual bool LimitToOnlyDocumentedFolders
			{
				set
				{
					lLimitToOnlyDocumentedFolders = value;
				}
			}
			#endregion
	}
}
