using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Torvoza.Galtenix.Ifd {
    
    // The client 061's IFDWebServiceWrapper makes: IfdWebServicesImplClient keeping the session of its log-in
    // and the language chosen, with the short forms the wrapper calls.
    public class IfdWebService : IfdWebServicesImplClient {
        
        private string session_id;
        
        private IfdLanguage[] languages;
        
        public IfdWebService(Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string loginSimple(string email, string password) {
            session_id = login(email, password);
            return session_id;
        }
        
        public string getSession() {
            return session_id;
        }
        
        // The service's own language of that code; later calls ask in it.
        public void setLanguage(string languageCode) {
            languages = getLanguages(session_id).Where(l => l.languageCode == languageCode).ToArray();
        }
        
        public IfdConcept getConceptSimple(string guid) {
            return getConcept(guid, languages, session_id);
        }
        
        public IfdConceptInRelationship[] getChildrenConceptsSimple(string concept_guid) {
            return getChildrenConcepts(concept_guid, null, null, languages, session_id);
        }
        
        public IfdConcept[] searchForSubjects(string search_criteria) {
            return searchForConcepts(search_criteria, languages, new[] { IfdConceptTypeEnum.SUBJECT }, session_id);
        }
    }
}
