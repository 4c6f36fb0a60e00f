/*
 * Builds the users table's columns from pairs of a UserViewModel property name and a language key,
 * whose translations become the headers. The pairs go to the column builder as its defaults, and
 * the manager it then creates is kept in ColumnDefinitions.
 */
using System.Linq;
using Frontend.Controls.WPF.GridListView;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    /// <summary>
    /// The other half of the users list: one column per UserViewModel value, all shown by default.
    /// The headers are the language keys of the values (the product's own keys where it has them).
    /// </summary>
    public partial class UsersListViewModel
    {
        private void CreateListViewColumns()
        {
            // Each pair holds the bound property first and the header key second; the list passed
            // on keeps this order.
            var columns = new[]
            {
                new[] { nameof(UserViewModel.Username), "LANG_USERNAME" },
                new[] { nameof(UserViewModel.FirstName), "LANG_FIRSTNAME" },
                new[] { nameof(UserViewModel.LastName), "LANG_LASTNAME" },
                new[] { nameof(UserViewModel.Email), "LANG_EMAIL" },
                new[] { nameof(UserViewModel.AdministratorRights), "LANG_ADMINISTRATOR" },
                new[] { nameof(UserViewModel.RoomRights), "LANG_ROOMS" },
                new[] { nameof(UserViewModel.EquipmentRights), "LANG_EQUIPMENT" },
                new[] { nameof(UserViewModel.TenderRights), "LANG_TENDER" },
                new[] { nameof(UserViewModel.RoomSurfaceTreatmentRights), "LANG_ROOM_SURFACE_TREATMENT" },
                new[] { nameof(UserViewModel.TdbRights), "LANG_TDB" },
                new[] { nameof(UserViewModel.SystemRights), "LANG_SYSTEMS" },
                new[] { nameof(UserViewModel.ConsignationRights), "LANG_CONSIGNATION" },
                new[] { nameof(UserViewModel.ItsRights), "LANG_ITS" },
                new[] { nameof(UserViewModel.ConditionRights), "LANG_CONDITION" },
                new[] { nameof(UserViewModel.ModelstoreRights), "LANG_MODELSTORE" }
            };

            // Only column[1] is translated; column[0] stays the property name.
            columnBuilder.SetDefaultColumns(columns.Select(column => new GridListColumnDefinition(column[0], Languages.Language.GetLang(column[1]))).ToList());
            // The manager is made after the defaults are set, under the name "UsersList".
            ColumnDefinitions = columnBuilder.CreateColumnManager("UsersList");
        }
    }
}
