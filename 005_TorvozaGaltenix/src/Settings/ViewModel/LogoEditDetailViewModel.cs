/*
 * Edits the four logo images of one project row. Each child ImageEditViewModel is mapped to the
 * project column it came from. Reload reads the row and builds fresh editors, which also serves as
 * undo. SaveChanges writes back only the dirty editors, one UPDATE per column. Closing offers to
 * save when any editor is dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Languages;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    using Language = Languages.Language;
    public class LogoEditDetailViewModel : ViewModelBase<LogoEditDetailView>, IDetail
    {
        private readonly string projectId;

        /// <summary>
        /// Keys are the editors, values are the project column each editor reads and writes. The
        /// map is empty until Reload finds the row.
        /// </summary>
        private IDictionary<ImageEditViewModel, string> images = new Dictionary<ImageEditViewModel, string>();

        public LogoEditDetailViewModel(LogoEditDetailView view, string projectId)
            : base(view)
        {
            this.projectId = projectId;
            
            View.Save += SaveChanges;
            View.Close += OnClose;
            View.Undo += Reload;
            Reload();
        }

        public event Action Close;

        public IEnumerable<ImageEditView> ImageViews => images.Keys.Select(x => x.View);

        public bool IsDirty => images.Any(x => x.Key.IsDirty);

        public void SaveChanges()
        {
            foreach (var image in images.Keys)
            {
                if (image.IsDirty)
                {
                    // The column name is formatted into the SQL from the map values, which are
                    // fixed in Reload. The image bytes and the id are bound as parameters.
                    CSQLQuery.ExecuteNoneQuery(string.Format("UPDATE project SET {0} = ? WHERE id = ?", images[image]), new object[] { image.ImageData, projectId });
                    // Cleared only after its own UPDATE, so editors not yet written stay dirty.
                    image.IsDirty = false;
                }
            }     
        }

        private void Reload()
        {
            // The id is escaped and quoted into the SQL. If no row matches, the previous
            // dictionary and its views are kept.
            const string query = "SELECT image_small, image_small2, image_large, image_large_print FROM project WHERE id = '{0}'";
            using (var reader = CSQLQuery.ExecuteQuery(string.Format(query, Infrastructure.Data.DBUtil.EscapeString(projectId))))
            {
                while (!reader.EOF)
                {
                    // Each Reload builds new editors and views, dropping unsaved edits. If several
                    // rows matched, the last one wins. Height limits are 100, 100, 250 and the
                    // editor default for print.
                    images = new Dictionary<ImageEditViewModel, string>
                    {
                        { new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_small"), "LANG_CHANGE_SMALL_LOGO", 100), "image_small" },
                        { new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_small2"), "LANG_LOGO_SMALL_ALTERNATE", 100), "image_small2" },
                        { new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_large"), "LANG_CHANGE_BIG_LOGO", 250), "image_large" },
                        { new ImageEditViewModel(new ImageEditView(), reader.FieldGetBinaryByName("image_large_print"), "LANG_LOGO_PRINTING"), "image_large_print" }
                    };

                    reader.Skip();
                }
            }

            Notify(() => ImageViews);
        }

        private void OnClose()
        {
            // The question is asked only when some editor is dirty. Close is raised whether the
            // user saves or declines.
            if (IsDirty && AskForBool(Languages.Language.GetLang("LANG_ASK_TO_SAVE_CHANGES")))
            {
                SaveChanges();
            }

            Close();
        }
    }
}
