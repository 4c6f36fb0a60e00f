/*
 * Fluent builder describing how a tree of TTree items is loaded, arranged and rendered. Each
 * setter stores its delegate or name and returns the same instance, so calls can be chained. The
 * constructor supplies defaults for anything left unset. The description and search delegates are
 * stored in properties inherited from TypeParameters.
 */
using System;
using System.Collections.Generic;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.Search
{
	public class TreeParameters<TTree> : TypeParameters<TTree> where TTree : DbParametricItem, new()
	{
		public TreeParameters(IDbItemBuilderFactory builderFactory)
		{
			RootNodeName = String.Empty;
			// By default no item counts as a root, and no item counts as another's child.
			RootLevelSelectorPredicate = x => false;
			// By default each item sorts by itself.
			SortExpression = x => x;
			ChildrenSelectorPredicate = (x, y) => false;
			BoldPredicate = x => false;
			// Source is a delegate, so nothing loads until it is invoked. By default it fetches
			// all TTree items through the captured builder factory.
			Source = () => builderFactory.Get<TTree>().Get().AsList();
		}

		public string RootNodeName { get; private set; }
		public Func<TTree, bool> RootLevelSelectorPredicate { get; private set; }
		public Func<TTree, object> SortExpression { get; private set; }
		public Func<TTree, TTree, bool> ChildrenSelectorPredicate { get; private set; }
		public Func<TTree, bool> BoldPredicate { get; private set; }
		public Func<IList<TTree>> Source { get; private set; }

		public TreeParameters<TTree> RootName(string name)
		{
			RootNodeName = name;
			return this;
		}

		public TreeParameters<TTree> UsingSource(Func<IList<TTree>> source)
		{
			Source = source;
			return this;
		}

		public TreeParameters<TTree> RootLevelSelector(Func<TTree, bool> rootLevelSelector)
		{
			RootLevelSelectorPredicate = rootLevelSelector;
			return this;
		}

		public TreeParameters<TTree> ChildrenSelector(Func<TTree, TTree, bool> selector)
		{
			ChildrenSelectorPredicate = selector;
			return this;
		}

		public TreeParameters<TTree> SortBy(Func<TTree, object> sortExpression)
		{
			SortExpression = sortExpression;
			return this;
		}

		public TreeParameters<TTree> WithDescription(Func<TTree, string> description)
		{
			DescriptionFunc = description;
			return this;
		}

		public TreeParameters<TTree> SearchBy(Func<TTree, string, bool?> search)
		{
			SearchFunc = search;
			return this;
		}

		public TreeParameters<TTree> BoldWhen(Func<TTree, bool> boldPredicate)
		{
			BoldPredicate = boldPredicate;
			return this;
		}
	}
}
