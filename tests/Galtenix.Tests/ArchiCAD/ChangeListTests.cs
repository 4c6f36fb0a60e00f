using System.Collections.Generic;
using Desktop.Common.ChangeList;
using Domain;
using Domain.Services.ChangeLists;
using Galtenix.Tests.Domain;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Change-list logging: GaltenixHandler.StartLoggingToChangeList opens ChangeListView, whose view
    // model (007 ChangeListViewModel, session-wide) starts logging to the chosen change list for the add-in's
    // session state (ChangeListState.Instance, which the handler reports back to the add-on) - here on PostgreSQL;
    // the service's start/stop rules themselves are Domain/DomainServiceTests'.
    // ChangeListUtil (the forced change list around a sync write) can't run under Mono: its IDialogService
    // takes WPF types, and a stand-in for it can't load.
    public sealed class ChangeListTests : System.IDisposable
    {
        private readonly DomainServiceKernel services = new DomainServiceKernel();

        public void Dispose()
        {
            ChangeListState.Instance.IsLoggingStarted = false;
            services.Dispose();
        }

        [Fact]
        public void The_start_dialog_logs_the_session_to_the_chosen_list_once()
        {
            var changeList = services.Save(new ChangeList { Name = "Zone sync" });
            var changeLists = services.Get<IChangeListService>();
            var dialog = new ChangeListViewModel(new OneList(changeList), changeLists) { LogNote = "zones from the model" };

            Assert.True(dialog.SessionWide);
            Assert.False(dialog.StartCommand.CanExecute(null));
            dialog.SelectedChangeList = changeList;
            dialog.StartCommand.Execute(null);

            Assert.True(dialog.DialogResult);
            Assert.True(ChangeListState.Instance.IsLoggingStarted);
            Assert.Equal(changeList.Id, services.Scalar("SELECT id FROM log_to_change_list"));

            var again = new ChangeListViewModel(new OneList(changeList), changeLists) { SelectedChangeList = changeList };
            again.StartCommand.Execute(null);
            Assert.False(again.DialogResult);
        }

        private sealed class OneList : IChangeListProvider
        {
            private readonly ChangeList list;

            public OneList(ChangeList list) => this.list = list;

            public bool CreateChangelist(ChangeList itemToPersist) => false;
            public bool DeleteChangeList(ChangeList itemToDelete) => false;
            public IEnumerable<ChangeList> GetChangeLists() => new[] { list };
        }
    }
}
