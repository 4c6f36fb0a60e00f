/*
 * Builds the footer's text lines for its view. Update asks the injected provider for a key/value
 * dictionary, formats each pair as "key: value" and assigns the resulting list to FooterTexts. The
 * FooterTexts setter raises a change notification so bindings refresh. The provider is consulted
 * only when Update is called, so FooterTexts stays null until the first call.
 */
using System.Collections.Generic;
using Frontend.WPF.ViewModel;

namespace Frontend.Controls.WPF.Footer
{
    public class ParametricItemListFooterViewModel : ViewModelBase<ParametricItemListFooterView>
    {
        private readonly IParametricItemListFooterProvider infoProvider;
        private List< string > footerTexts;

        public ParametricItemListFooterViewModel( IParametricItemListFooterProvider infoProvider, ParametricItemListFooterView view )
            : base( view )
        {
            this.infoProvider = infoProvider;
        }

        public List< string > FooterTexts
        {
            get { return this.footerTexts; }
            set
            {
                this.footerTexts = value;
                Notify( "FooterTexts" );
            }
        }

        public void Update()
        {
            Dictionary<string, string> footerInfo = this.infoProvider.GetFooterInfo();
            var footerTextsAsList = new List< string >();
            foreach ( KeyValuePair<string, string> pair in footerInfo )
            {
                string footerText = pair.Key + ": " + pair.Value;
                footerTextsAsList.Add( footerText );
            }
            // A fresh list is assigned through the property so that Notify fires; adding items to
            // the existing List would raise no change notification.
            this.FooterTexts = footerTextsAsList;

        }
    }
}
