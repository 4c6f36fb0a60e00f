/*
 * Contract for running an action under a change list of a given type. Both the after-action and
 * the extra condition are optional and wrapped in Maybe.
 */
namespace Desktop.Common.ChangeList
{
	using System;
	using Domain.Services.ChangeLists;
	using Frontend.WPF.ViewModel;
	using Infrastructure.Syntax;

	public interface IChangeListUtil
	{
		void WithChangeList(Action action, Maybe<Action> afterAction, Maybe<Func<bool>> additionalCondition, ChangeListType changeListType);
		/// <summary>
		/// Same as the first overload, but it also takes a dialogOwner view model.
		/// </summary>
		void WithChangeList(Action action, Maybe<Action> afterAction, Maybe<Func<bool>> additionalCondition, ChangeListType changeListType, ViewModelBase dialogOwner);
	}
}
