/*
 * Copies the selected item's web URL, exposed by UriCommandBase as LastUri, to the clipboard in
 * URL-decoded form, then shows a success toast.
 */
using System.Net;
using System.Windows;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Language = Languages.Language;

namespace Desktop.Common.Commands
{
    public class CopyWebLinkCommand<T> : UriCommandBase<T> where T : DbParametricItem
    {
	    public CopyWebLinkCommand(Mediator scope, IProject project, IWebUriComposer uriComposer) : base(scope, project, uriComposer) {}

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY_WEB_URL"); }
        }

        protected override void ExecuteCore(object parameter)
        {
            // Decoding turns escapes back into characters, for example %20 becomes a space, so the
            // clipboard holds the readable form.
            Clipboard.SetText(WebUtility.UrlDecode(LastUri));
            ShowNotification();
        }

        /// <summary>
        /// Virtual so a subclass can replace the toast.
        /// </summary>
        protected virtual void ShowNotification()
        {
            ToastNotifier.GlobalNotifier.NotifySuccess(Language.GetLang("LANG_LINK_COPIED"));
        }
    }
}
