/*
 * Removes the link between selected files and the entity they are shown under (article,
 * occurrence, product or system) without deleting the files. Execute reads the FileWithContext
 * selection and asks the user to confirm. For each entry it then resolves the owning entity,
 * removes it from the matching list in the file's FileData and saves through FilePersisterService.
 * A file's last remaining link is never removed: the helper reports that case and a warning is
 * shown instead. After each entry an Edit.After event fires for the entity. CanExecute
 * cross-checks the File, FileWithContext, Occurrence and System selections before enabling the
 * command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs;
using Infrastructure.FileService;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Model;
using SYVARO.Files.Services;
using SYVARO.Files.ViewModels.Dialog;
using Infrastructure.Extensions;

namespace SYVARO.Files.Commands {
    public class UnlinkFilesCommand : MidafenCommand {
        private readonly IUser user;
        private readonly IFileServicePreferences preferences;

        public UnlinkFilesCommand(Mediator scope, IUser user, IFileServicePreferences preferences) : base(scope) {
            this.user = user;
            this.preferences = preferences;
        }

        public override string Title {
            get { return Language.GetLang("LANG_UNLINK_FROM_FILES"); }
        }

        public override bool CanExecute(object parameter) {
            var selectedFiles = Scope.For<File>().Selection.Get();
            // Any file that is read-only for the user disables the command.
            if (!selectedFiles.Any() || selectedFiles.Any(f => f.IsReadOnly(user)))
                return false;

            var filesWithContext = Scope.For<FileWithContext>().Selection.Get();
            // Every FileWithContext entry needs a context, because Execute resolves the entity to
            // unlink from it.
            if (!filesWithContext.Any() || filesWithContext.Any(f => f.FileContext == null))
                return false;

            // Only the first entry's file type picks the rule. A match means the file type name
            // starts with the context type name, so ArticleFile under an Article matches. Because
            // Any is used, one matching entry is enough.
            if (!(filesWithContext[0].File is ArticleFile)) {
                if (!filesWithContext.Any(x => x.File.GetType().Name.StartsWith(x.FileContext.GetType().Name)))
                    return false;
            }
            else if (!filesWithContext.Any(x => x.File.GetType().Name.StartsWith(x.FileContext.GetType().Name)) &&
                     !Scope.For<Occurrence>().Selection.Get().Any() &&
                     !Scope.For<Domain.System>().Selection.Get().Any()) {
                // For article files a non-matching context is still accepted while an occurrence
                // or system is selected, because UnlinkFiles can then take the article from that
                // selection.
                return false;
            }

            var entityType = selectedFiles.First().EntityType;

            // Mixing files of different entity types disables the command.
            return selectedFiles.All(f => f.EntityType.Equals(entityType));
        }

        public override void Execute(object parameter) {
            // Execute works on the FileWithContext selection, not on the plain File selection
            // checked in CanExecute.
            var filesWithContext = Scope.For<FileWithContext>().Selection.Get().ToList();

            UnlinkFiles(filesWithContext);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            return new List<IStaticPermissionCheck>();
        }

        /// <summary>
        /// Returns true only when the article is the file's sole link, in which case nothing is
        /// saved. It returns false both when the article is not linked and after a successful
        /// removal; for example, a file linked to three articles is saved with two and returns
        /// false.
        /// </summary>
        private bool UnlinkFileFromArticle(ArticleFile file, Article article) {
            var data = new FileData(file);

            // Relies on the equality of Article for both Contains and Remove.
            if (!data.Articles.Contains(article))
                return false;

            if (data.Articles.Count == 1)
                return true;

            data.Articles.Remove(article);

            var persister = new FilePersisterService(file, data, preferences);
            persister.Save(new NoFileProgress());
            return false;
        }

        /// <summary>
        /// Same contract as UnlinkFileFromArticle, applied to the file's occurrence list.
        /// </summary>
        private bool UnlinkFileFromOccurrence(OccurrenceFile file, Occurrence occurrence) {
            var data = new FileData(file);

            if (!data.Occurrences.Contains(occurrence))
                return false;

            if (data.Occurrences.Count == 1)
                return true;

            data.Occurrences.Remove(occurrence);

            var persister = new FilePersisterService(file, data, preferences);
            persister.Save(new NoFileProgress());
            return false;
        }

        /// <summary>
        /// Same contract as UnlinkFileFromArticle, applied to the file's product list.
        /// </summary>
        private bool UnlinkFileFromProduct(ProductFile file, Product product) {
            var data = new FileData(file);

            if (!data.Products.Contains(product))
                return false;

            if (data.Products.Count == 1)
                return true;

            data.Products.Remove(product);

            var persister = new FilePersisterService(file, data, preferences);
            persister.Save(new NoFileProgress());
            return false;
        }

        /// <summary>
        /// Same contract as UnlinkFileFromArticle, applied to the file's system list.
        /// </summary>
        private bool UnlinkFileFromSystem(SystemFile file, Domain.System system) {
            var data = new FileData(file);

            if (!data.Systems.Contains(system))
                return false;

            if (data.Systems.Count == 1)
                return true;

            data.Systems.Remove(system);

            var persister = new FilePersisterService(file, data, preferences);
            persister.Save(new NoFileProgress());
            return false;
        }

        private void UnlinkFiles(IList<FileWithContext> filesWithContext) {
            // More than one entry asks with a count and exactly one asks with the file name;
            // answering No cancels the whole operation before anything is saved.
            if (filesWithContext.Count > 1) {
                if (MessageBox.Show(Language.GetLang("LANG_CONFIRM_UNLINK_FILES").FormatWith(filesWithContext.Count),
                                    string.Empty,
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Warning) == MessageBoxResult.No)
                    return;
            }
            else if (MessageBox.Show(
                     Language.GetLang("LANG_CONFIRM_UNLINK_FILE").FormatWith(filesWithContext.First().File.Name),
                     string.Empty,
                     MessageBoxButton.YesNo,
                     MessageBoxImage.Warning) == MessageBoxResult.No) {
                return;
            }

            // Entries are processed in selection order and each save is independent, so an early
            // return below leaves earlier entries saved and later ones untouched.
            foreach (var fileWithContext in filesWithContext) {
                if (fileWithContext.File is ArticleFile) {
                    Article article;
                    // The article comes from the context first, then from the first selected
                    // occurrence, then from the first selected system's component, the same
                    // fallbacks CanExecute allows for.
                    if (fileWithContext.FileContext is Article) {
                        article = (Article) fileWithContext.FileContext;
                    }
                    else if (Scope.For<Occurrence>().Selection.Get().Any()) {
                        article = Scope.For<Occurrence>().Selection.Get().First().Article;
                    }
                    else if (Scope.For<Domain.System>().Selection.Get().Any()) {
                        article = Scope.For<Domain.System>().Selection.Get().First().SystemComponent.Article;
                    }
                    else {
                        // With no article source the whole loop ends here, not just this entry.
                        return;
                    }

                    // A true result means the article was the file's only link, so the user is
                    // warned and the link stays.
                    if (UnlinkFileFromArticle((ArticleFile) fileWithContext.File, article)) {
                        MessageBox.Show(
                                        Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_ARTICLE").FormatWith(
                                                                                                                  article.
                                                                                                                      NumberAndName,
                                                                                                                  fileWithContext
                                                                                                                      .File.
                                                                                                                      Name),
                                        string.Empty,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                    }
                    // The event fires whether the link was removed, refused or never existed, so
                    // views refresh in every case.
                    Scope.For<Article>().Edit.After.Fire(new List<Article> {article});
                }
                else if (fileWithContext.File is OccurrenceFile) {
                    Occurrence occurrence;
                    // Occurrence files need a context of exactly that type; unlike articles there
                    // is no fallback to another selection.
                    if (fileWithContext.FileContext is Occurrence) {
                        occurrence = (Occurrence) fileWithContext.FileContext;
                    }
                    else {
                        // Ends the loop for all remaining entries.
                        return;
                    }

                    if (UnlinkFileFromOccurrence((OccurrenceFile) fileWithContext.File, occurrence)) {
                        MessageBox.Show(
                                        Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_OCCURRENCE").FormatWith(
                                                                                                                     occurrence
                                                                                                                         .
                                                                                                                         Label,
                                                                                                                     fileWithContext
                                                                                                                         .
                                                                                                                         File
                                                                                                                         .
                                                                                                                         Name),
                                        string.Empty,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                    }
                    // Fires even when the unlink was refused.
                    Scope.For<Occurrence>().Edit.After.Fire(new List<Occurrence> {occurrence});
                }
                else if (fileWithContext.File is ProductFile) {
                    Product product;
                    // Product files likewise need a Product context, with no fallback.
                    if (fileWithContext.FileContext is Product) {
                        product = (Product) fileWithContext.FileContext;
                    }
                    else {
                        return;
                    }

                    if (UnlinkFileFromProduct((ProductFile) fileWithContext.File, product)) {
                        MessageBox.Show(
                                        Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_PRODUCT").FormatWith(
                                                                                                                  product.
                                                                                                                      NumberAndName,
                                                                                                                  fileWithContext
                                                                                                                      .File.
                                                                                                                      Name),
                                        string.Empty,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                    }
                    // Fires even when the unlink was refused.
                    Scope.For<Product>().Edit.After.Fire(new List<Product> {product});
                }
                else if (fileWithContext.File is SystemFile) {
                    Domain.System system;
                    // System files likewise need a System context, with no fallback.
                    if (fileWithContext.FileContext is Domain.System) {
                        system = (Domain.System) fileWithContext.FileContext;
                    }
                    else {
                        return;
                    }

                    if (UnlinkFileFromSystem((SystemFile) fileWithContext.File, system)) {
                        MessageBox.Show(
                                        Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_SYSTEM").FormatWith(
                                                                                                                 system.
                                                                                                                     NumberAndName,
                                                                                                                 fileWithContext
                                                                                                                     .File.
                                                                                                                     Name),
                                        string.Empty,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Warning);
                    }
                    // Fires even when the unlink was refused.
                    Scope.For<Domain.System>().Edit.After.Fire(new List<Domain.System> {system});
                }
            }
        }
    }
}
