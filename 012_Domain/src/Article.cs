/*
 * Represents an article as an ORM item. It holds identity, numbering, price details, group
 * relations, an optional parent and a specification list. Derived properties build its display
 * text and database filters that select its sub-articles and its linked files. IsReadOnly decides
 * whether the current user may edit it, and CanManipulateImage is its inverse.
 */
using Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	[DebuggerDisplay("Article: Id = {Id}, NumberAndName = {NumberAndName}")]
	public class Article : DbParametricItem, ISupportImage, ISupportFile<ArticleFile>, IPermissionCheck
	{
		public IList<ArticleData> Specification { get; set; }

		public int Id { get; set; }
		public int ArticleLevelId { get; set; }
		public string Name { get; set; }
		public string BimId { get; set; }
		public string Number { get; set; }
		public string NumberNo { get; set; }
		public string RunNo { get; set; }
		public string ClassificationNumber { get; set; }
		public decimal Price { get; set; }
		public string PriceReference { get; set; }
		public string PriceComment { get; set; }
		public DateTime? PriceDate { get; set; }
		public PermissionLevel UserPermission { get; set; }
		public ArticleLevel Level { get; set; }
		public Responsibility Responsibility { get; set; }
		public BudgetGroup BudgetGroup { get; set; }
		public TenderGroup TenderGroup { get; set; }
		public NkknGroup NkknGroup { get; set; }
		public GaltenixUser User { get; set; }
		public bool ToBeModeled { get; set; }
		public bool Ase { get; set; }
		public IList<ClassificationEntry> ClassificationEntries { get; set; }
		public int ParentId { get; set; }
		public Article Parent { get; set; }

		public string NumberAndName => Number + " - " + Name;

		/// <summary>
		/// New items show the localized new marker. Otherwise number, BIM id and classification
		/// number are joined with " / " through JoinNoEmpty, then ": " and the name follow, for
		/// example "A1 / C2: Pump".
		/// </summary>
		public string Label => (IsNew ? "<" + Language.GetLang("LANG_NEW") + "> " : new[] { Number, BimId, ClassificationNumber }.JoinNoEmpty(" / ")) + ": " + Name;

		public string ResponsibilityCode => this
			.GetValueOfForeignKey(x => x.Responsibility)?
			.ToString();

		/// <summary>
		/// The key column is read from the SubArticle mapper's Parent relation, so the filter
		/// follows that mapping and matches sub-articles whose parent key equals this Id.
		/// </summary>
		public DbFilter SubsFilter => new(new DbFilterAttribute(DbItemMapperFactory.Instance.Get<SubArticle>().GetRelation<Article>(x => x.Parent).ForeignKeyDefinition, Id));

		public DbFilter FilesFilter
		{
			get
			{
				// The id is passed as the bound parameter :id and is not written into the SQL
				// text.
				const string sql = "fileid IN (SELECT fileid from article_file_map WHERE article_id = :id)";
				var parameters = new Infrastructure.Data.ParamDictionary { { "id", Id } };
				return new(sql, parameters);
			}
		}

		/// <summary>
		/// A ParentId of zero or below counts as top-level.
		/// </summary>
		public bool IsChild => this.ParentId > 0;

		public string Note { get; set; }

		protected override object ObjectId => Id;

		public bool CanManipulateImage(IUserPermission userPermission) => !IsReadOnly(userPermission);

		/// <summary>
		/// Relies on the enum order: any permission level ranked above Write, or the restricted
		/// specification flag, makes the article read-only.
		/// </summary>
		public virtual bool IsReadOnly(IUserPermission permission) => UserPermission > PermissionLevel.Write || permission.IsArticleSpecificationFlagRestricted;
	}
}
