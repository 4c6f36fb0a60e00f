/*
 * Models two kinds of per-article data: weighted evaluation criteria and lifetime costs.
 * EvaluationMatrixRecord holds one scored criterion and writes it to evaluation_matrix. Whether
 * Save inserts, deletes or updates depends on its lNew, lDeleted and lHasChanged flags.
 * LifetimeCost is one priced row of article_lifetime_cost, and only its price is ever written
 * back. LifetimeCostYear groups the LifetimeCost objects of one year and keeps a running total
 * that AddCost and SetCostForType adjust. Its Save passes the call on to each cost in turn.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using RT = VulcanRTFuncs.Functions;
using Lib = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Rows are identified by the offered article's ID together with the criterion name in cName,
	/// both in the DELETE and in the UPDATE.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class EvaluationMatrixRecord : DBRecord
	{
		/// <summary>One criterion of an offered item's evaluation: its weight, the value given and a comment.</summary>
		public EvaluationMatrixRecord(__Usual oOfferedArticle, string cCriteria, __VOFloat nWeight, __VOFloat nValue, string cComment, Project oProject) : base(0, oProject)
		{
			// The usual must hold an OfferedArticle, because it is unwrapped and cast directly.
			// The criterion text becomes cName, which later serves as part of the row key.
			this.oOfferedArticle = (OfferedArticle)__Usual.ToObject(oOfferedArticle);
			this.cName = cCriteria;
			this.nWeight = nWeight;
			this.nValue = nValue;
			this.cComment = cComment;
		}


		protected __VOFloat nWeight;
		protected OfferedArticle oOfferedArticle;
		protected string cComment;
		protected __VOFloat nValue;

		public virtual string Comment
		{
			get
			{
				return cComment;
			}
			set
			{
				// Because StrEquals compares the texts, assigning the same comment again does not
				// mark the record as changed, so Save issues no UPDATE for it.
				if (!Lib.StrEquals(cComment, value))
				{
					cComment = value;
					lHasChanged = true;
				}
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lReturn = false;

			return lReturn;
		}

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return oOfferedArticle;
			}
		}

		public virtual __VOFloat Sum
		{
			get
			{
				// Weighted score; for example, a value of 4 with weight 2.5 gives 10.
				return nValue * nWeight;
			}
		}

		public override bool Save()
		{
			// A criterion with neither a value nor a comment counts as removed. An unsaved one is
			// then never inserted, and a saved one takes the DELETE branch below.
			if (RT.Empty(nValue) && RT.Empty(cComment))
			{
				lDeleted = true;
			}

			SQLQuery oQuery;

			if (lNew)
			{
				if (!RT.Empty(nValue) || !RT.Empty(cComment))
				{
					oQuery = new SQLQuery(oProject.Connection,
						"INSERT INTO evaluation_matrix (offered_article, article_id, tender_id, criteria, value, comment) VALUES (?,?,?,?,?,?)",
						new __Array(new __Usual[] {
							oOfferedArticle.ID,
							oOfferedArticle.ArticleId,
							oOfferedArticle.TenderId,
							cName,
							nValue,
							cComment }),
						false);

					if (!oQuery.Success)
					{
						oQuery.Close();
						return false;
					}

					// Cleared only after a successful insert, so a failed INSERT leaves the record
					// new and the next Save tries it again.
					lNew = false;

					oQuery.Close();
				}
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection,
					"DELETE FROM evaluation_matrix WHERE offered_article=? AND criteria=?",
					new __Array(new __Usual[] {
						oOfferedArticle.ID,
						cName }),
					false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				oQuery.Close();

				// After deletion the record counts as unsaved again, so entering a value or
				// comment later inserts a fresh row.
				lNew = true;
				lDeleted = false;
			}
			else if (lHasChanged)
			{
				oQuery = new SQLQuery(oProject.Connection,
					"UPDATE evaluation_matrix SET value=?, comment=? WHERE offered_article=? AND criteria=?",
					new __Array(new __Usual[] {
						nValue,
						cComment,
						oOfferedArticle.ID,
						cName }),
					false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				oQuery.Close();
			}

			// Reached on every successful path, including the case where nothing was written.
			lHasChanged = false;

			return true;
		}

		public virtual __VOFloat Value
		{
			get
			{
				// Returns nValue formatted by FloatFormat with one decimal place. The setter below
				// still compares against the unformatted nValue.
				return RT.FloatFormat(nValue, -1, 1);
			}
			set
			{
				if (value != nValue)
				{
					lHasChanged = true;
					nValue = value;
				}
			}
		}

		public virtual __VOFloat Weight
		{
			get
			{
				return nWeight;
			}
		}
	}

	/// <summary>
	/// One cost entry of an offered article. nID is used as offered_article_id and, together with
	/// cType and nYear, identifies the row that Save updates.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LifetimeCost : DBRecord
	{
		protected string cType = "";
		protected int nYear;
		protected __VOFloat nPrice;

		public LifetimeCost(int nId, Project oProject) : base(nId, oProject)
		{
		}

		public virtual __VOFloat Price
		{
			get
			{
				return nPrice;
			}
			set
			{
				if (value != nPrice)
				{
					lHasChanged = true;
					nPrice = value;
				}
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			// The type is trimmed because LifetimeCostYear matches it with exact string equality
			// in GetCostForType and SetCostForType.
			cType = RT.AllTrim((string)oQuery.FieldGetByName("type"));
			nPrice = Lib.FromDBToFloat(oQuery.FieldGetByName("price"));
			nYear = Lib.FromDBToInt(oQuery.FieldGetByName("year"));

			return true;
		}

		public override bool Save()
		{
			// Only the price is ever written back, and an unchanged record causes no database
			// round trip.
			if (lHasChanged)
			{
				SQLQuery oQuery;
				oQuery = new SQLQuery(oProject.Connection,
					"UPDATE article_lifetime_cost SET price=? WHERE offered_article_id=? AND type=? AND year=?",
					new __Array(new __Usual[] {
						nPrice,
						nID,
						cType,
						nYear }),
					false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				oQuery.Close();
			}

			return true;
		}

		public virtual string Type
		{
			get
			{
				return cType;
			}
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LifetimeCostYear : DBRecord
	{
		/// <summary>
		/// aCosts and aCostTypes run in parallel: AddCost appends to both in the same order, so a
		/// type names the cost at the same position.
		/// </summary>
		protected __Array aCosts = new __Array(new __Usual[0]);
		protected __Array aCostTypes = new __Array(new __Usual[0]);
		protected __VOFloat nSumPrice = new __VOFloat(0d, 0, 0);

		public LifetimeCostYear(int nId, Project oProject) : base(nId, oProject)
		{
		}

		public virtual void AddCost(LifetimeCost oCost)
		{
			// nSumPrice is a running total and is never recomputed, so price changes must go
			// through SetCostForType to keep it in step.
			nSumPrice += oCost.Price;
			RT.AAdd(aCostTypes, oCost.Type);
			RT.AAdd(aCosts, __Usual.op_Implicit(oCost));
		}

		public virtual void SetCostForType(string cType, __VOFloat nVal)
		{
			// Walks the costs 1-based, as the runtime array functions expect, and converts to a
			// 0-based index for __GetElement. Only the first cost with a matching type is changed.
			for (uint i = 1; i <= RT.ALen(aCosts); i++)
			{
				LifetimeCost oCost = (LifetimeCost)__Usual.ToObject(aCosts.__GetElement((int)i - 1));

				if (oCost.Type == cType)
				{
					// Adjusts the total by the difference; for example, a total of 300 with an old
					// price of 100 set to 150 gives 350.
					nSumPrice += nVal - oCost.Price;
					oCost.Price = nVal;
					return;
				}
			}

			// No cost of this type exists, so the total and the costs stay unchanged.
			new ErrorBox(__Usual._NIL, "LifetimeCostYear:SetCostForType() unable to set price for type: " + cType).Show();
		}

		public virtual __Array Costs
		{
			get
			{
				return aCosts;
			}
		}

		public virtual __VOFloat SumCost
		{
			get
			{
				return nSumPrice;
			}
		}

		public override bool Save()
		{
			for (uint i = 1; i <= RT.ALen(aCosts); i++)
			{
				LifetimeCost oCost = (LifetimeCost)__Usual.ToObject(aCosts.__GetElement((int)i - 1));

				// Saves the costs in the order they were added. Only costs whose price changed
				// issue an UPDATE.
				oCost.Save();
			}

			return true;
		}

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		public virtual __Array CostTypes
		{
			get
			{
				return aCostTypes;
			}
		}

		public virtual __VOFloat GetCostForType(string cType)
		{
			for (uint i = 1; i <= RT.ALen(aCosts); i++)
			{
				LifetimeCost oCost = (LifetimeCost)__Usual.ToObject(aCosts.__GetElement((int)i - 1));

				if (oCost.Type == cType)
				{
					return oCost.Price;
				}
			}

			new ErrorBox(__Usual._NIL, "LifetimeCostYear:GetCostForType() unable to get price for type: " + cType).Show();

			// Reached only when no cost has this type, after the error box has been shown.
			return new __VOFloat(0d, 0, 0);
		}

		public virtual int Year
		{
			get
			{
				return nID;
			}
		}
	}
}
