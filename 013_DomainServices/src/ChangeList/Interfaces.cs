/*
 * Contracts for storing change lists and for session logging, the session flag that Start and Stop
 * update, and the change-list types whose names select force-logging preferences.
 */
using System.Collections.Generic;

namespace Domain.Services.ChangeList
{
	public interface IChangeListProvider
	{
		bool CreateChangelist(Domain.ChangeList itemToPersist);
		bool DeleteChangeList(Domain.ChangeList itemToDelete);
		IList<Domain.ChangeList> GetChangeLists();
	}

	public interface IChangeListService
	{
		bool IsForceLoggingEnabled(ChangeListType changeListType);
		bool Start(Domain.ChangeList changeList, string logNote, IChangeListServiceState sessionState);
		bool Stop(IChangeListServiceState sessionState);
	}

	public interface IChangeListServiceState
	{
		/// <summary>
		/// ChangeListService sets this to true in Start and false in Stop, only after their SQL
		/// succeeds.
		/// </summary>
		bool IsLoggingStarted { get; set; }
	}

	public enum ChangeListType
	{
		Equipment,
		RoomCore,
		RDS,
		Article,
		OccurrenceData
	}
}
