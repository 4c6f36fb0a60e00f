/*
 * Backs the dialog that names and numbers a room level, either new or existing. Edits go to local
 * copies and reach the level only when the OK command runs, which is enabled only while both
 * fields are non-empty.
 */
using System.Text;using Frontend.Infrastructure.Commands;using Frontend.WPF.ViewModel;using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
    class RoomLevelDialogViewModel : ViewModelBase
    {
        #region Private Fields

        private RoomLevel _level;
        private string _name;
        private string _number;
        #endregion Private Fields

        #region Constructors

        public RoomLevelDialogViewModel(RoomLevel level, bool newRoomLevel, string structureName)
        {
            _level = level;
            OKCommand = new DelegateCommand(OK, OKCanExecute);

            _name = level.Name;
            _number = level.Number;

            // The title is the localized new or edit word, a space and the lower-cased structure
            // name.
            StringBuilder sb = new StringBuilder();
            if (newRoomLevel)
                sb.Append(Languages.Language.GetLang("LANG_NEW"));
            else
                sb.Append(Languages.Language.GetLang("LANG_EDIT"));

            sb.Append(" ");
            sb.Append(structureName.ToLower());
            Title = sb.ToString();
        }
        #endregion Constructors

        #region Public Properties
        public DelegateCommand OKCommand { get; private set; }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                // Re-evaluates OKCanExecute so the button's enabled state follows each edit.
                OKCommand.RaiseCanExecuteChanged();
            }
        }
        public string Number
        {
            get { return _number; }
            set
            {
                _number = value;
                OnPropertyChanged("Number");
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string Title { get; private set; }
        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Writes both values to the level before saving; when Save returns false the dialog stays
        /// open, but the level already holds the new name and number.
        /// </summary>
        private void OK(object param)
        {
            _level.Name = Name;
            _level.Number = Number;

            if (_level.Save())
                Close();
        }
        private bool OKCanExecute(object param)
        {
            // Null and empty strings both disable OK; whitespace alone still counts as filled.
            return !string.IsNullOrEmpty(Number) && !string.IsNullOrEmpty(Name);
        }
        #endregion Private Methods
    }
}
