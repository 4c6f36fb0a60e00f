/*
 * Uploads images chosen by the user to every selected article, then announces the new pictures and
 * the changed articles. Execute nests callbacks: the selector yields file names, the reader yields
 * each file's bytes, and those bytes are uploaded once for each selected article. Each upload
 * callback fires a PictureInfo Add notification, marks its article and selects the picture. A
 * dictionary shared by these callbacks records which articles got a picture. After SelectFiles
 * returns, every article marked at that point gets one Edit notification.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using SYVARO.Pictures.Models;
using SYVARO.Pictures.Services;
using System.Windows;
using System;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Article = Domain.Article;

namespace SYVARO.Files.Commands
{
    public class AddArticleImageCommand : MidafenCommand
    {
        public AddArticleImageCommand(Mediator scope)
            : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_UPLOAD_IMAGES"); }
        }

        public override bool CanExecute(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            return articles.Any() && articles.All(a => a.IsReadOnly == false);
        }

        public override void Execute(object parameter)
        {
            var selector = new ImageSelector();
            var imageReader = new ImageFileReader();
            var uploader = new ImageUploader();
            var articles = Scope.For<Article>().Selection.Get().ToList();
            // Every selected article starts unmarked. markAsModified sets its entry to true, so an
            // article that received several images still gets only one Edit notification.
            var modifiedArticles = articles.ToDictionary(a => a, a => false);
            Action<Article> markAsModified = a => { modifiedArticles[a] = true; };

            // The uploads form every file-article pair, so two chosen files and three selected
            // articles give six uploads.
            selector.SelectFiles(fileNames =>
                    fileNames.ForEach(fileName =>
                        imageReader.Read(fileName, imageData =>
                            articles.ForEach(article =>
                                UploadImage(uploader, imageData, article, markAsModified)
                            )
                       )
                   )
               );

            modifiedArticles.Where(x => x.Value).Select(x => x.Key).ForEach(article => Scope.For<Article>().Edit.Fire(new[] { article }));
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastWriteEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser) };
        }

        private void UploadImage(ImageUploader uploader, byte[] imageData, Article article, Action<Article> markAsModified)
        {
            // An OutOfMemoryException raised by this upload is shown as a too-big-file message and
            // caught here, so the loops in Execute go on with the remaining pairs.
            try
            {
                uploader.UploadImage(imageData, article, picture => OnImageUpdated(picture, markAsModified, article));
            }
            catch (OutOfMemoryException)
            {
                MessageBox.Show(Language.GetLang("LANG_FILE_TOO_BIG"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Runs as the uploader's callback for one article. It adds the picture to the PictureInfo
        /// scope before selecting it, and marks the article for the Edit pass in Execute.
        /// </summary>
        private void OnImageUpdated(PictureInfo picture, Action<Article> markAsModified, Article article)
        {
            Scope.For<PictureInfo>().Add.Fire(new[] { picture });
            markAsModified(article);
            Scope.For<PictureInfo>().Selection.Set(picture);
        }
    }
}
