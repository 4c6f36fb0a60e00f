/*
 * Read-only list of all users for the settings screen. The constructor sets up the grid columns,
 * then loads every responsibility from user_article_responsibility_map into a map keyed by
 * username. It then builds one UserViewModel per users row from that map. Both queries are
 * finished and their readers disposed before the constructor returns. There is no editing: IsDirty
 * is always false and saving only closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Languages;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public partial class UsersListViewModel : ViewModelBase<UsersListView>, IDetail
    {
        private readonly IColumnBuilder columnBuilder;

        public UsersListViewModel(UsersListView view, IColumnBuilder columnBuilder, ISqlExecuter executer)
            : base(view)
        {
            this.columnBuilder = columnBuilder;
            CreateListViewColumns();
            Notify(() => ColumnDefinitions);

            var query = "SELECT * FROM users";
            var list = new List<UserViewModel>();
            // Loaded before the users query is opened, so each reader is disposed before the next
            // one starts.
            var responsibilities = GetEquipmentResponsibilities(executer);
            using (var reader = executer.ExecuteQuery(query))
            {
                while (!reader.EOF)
                {
                    list.Add(new UserViewModel(responsibilities, reader));
                    reader.Skip();
                }
            }

            // Assigned once; the list is never reloaded after construction.
            Users = list;

            Notify(() => Users);
        }

        private IDictionary<string, IList<Tuple<string, int>>> GetEquipmentResponsibilities(ISqlExecuter executer)
        {
            var query = "SELECT username, responsibility, permission FROM user_article_responsibility_map";
            // Example: rows (ann, X, 1), (ann, Y, 2), (bob, X, 3) give ann → [(X,1),(Y,2)] and bob
            // → [(X,3)]. A key is created only together with its first tuple, so no list is ever
            // empty.
            var dict = new Dictionary<string, IList<Tuple<string, int>>>();

            using (var reader = executer.ExecuteQuery(query))
            {
                while (!reader.EOF)
                {
                    var tuple = new Tuple<string, int>(reader.FieldGetStringByName("responsibility"), reader.FieldGetIntByName("permission"));
                    if (!dict.ContainsKey(reader.FieldGetStringByName("username")))
                    {
                        dict.Add(reader.FieldGetStringByName("username"), new List<Tuple<string, int>>());
                    }

                    dict[reader.FieldGetStringByName("username")].Add(tuple);

                    reader.Skip();
                }
            }

            return dict;
        }

        public event Action Close;

        public IEnumerable<UserViewModel> Users { get; private set; }

        public IColumnManager ColumnDefinitions { get; private set; }

        public bool IsDirty => false;

        public void SaveChanges()
        {
            // Nothing to persist; saving just asks the host to close this detail.
            Close();
        }
    }
}
