/*
 * Opens the selected item's web URI, taken from UriCommandBase's LastUri, through UriHandler after
 * URL-decoding it.
 */
using System;
using System.Net;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.RichTextControl;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Language = Languages.Language;

namespace Desktop.Common.Commands
{
    using Uri = System.Uri;

    public class OpenInGaltenixWebCommand<T> : UriCommandBase<T> where T : DbParametricItem
    {
	    public OpenInGaltenixWebCommand(Mediator scope, IProject project, IWebUriComposer uriComposer) : base(scope, project, uriComposer) {}

        public override string Title
        {
            get { return Language.GetLang("LANG_OPEN_IN_GALTENIX_WEB"); }
        }

        protected override void ExecuteCore(object parameter)
        {
            // Decoded before parsing, so escapes such as %3F become literal characters in the
            // string given to Uri.
            var uri = WebUtility.UrlDecode(LastUri);

            // Stays null when the decoded string cannot be parsed, because the UriFormatException
            // is caught and ignored; LaunchUri then receives that null.
            Uri test = null;

            try
            {
                test = new Uri(uri);
            }
            catch (UriFormatException)
            {
            }
            
            UriHandler.LaunchUri(test);
        }
    }
}
