namespace Torvoza.Galtenix.Ifd {
    
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getChildrenConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getChildrenConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdRelationshipTypeEnum[] relationship_types;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;
        
        public getChildrenConceptsRequest() {
        }
        
        public getChildrenConceptsRequest(string concept_guid, string[] context_guids, IfdRelationshipTypeEnum[] relationship_types, IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.context_guids = context_guids;
            this.relationship_types = relationship_types;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getChildrenConceptsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getChildrenConceptsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] getChildrenConceptsReturn;
        
        public getChildrenConceptsResponse() {
        }
        
        public getChildrenConceptsResponse(IfdConceptInRelationship[] getChildrenConceptsReturn) {
            this.getChildrenConceptsReturn = getChildrenConceptsReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptsFromName", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConceptsFromNameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string name_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
        
        public getConceptsFromNameRequest() {
        }
        
        public getConceptsFromNameRequest(string name_guid, IfdLanguage[] languages, string session_id) {
            this.name_guid = name_guid;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptsFromNameResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConceptsFromNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] getConceptsFromNameReturn;
        
        public getConceptsFromNameResponse() {
        }
        
        public getConceptsFromNameResponse(IfdConcept[] getConceptsFromNameReturn) {
            this.getConceptsFromNameReturn = getConceptsFromNameReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getOrganizationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] getOrganizationsReturn;
        
        public getOrganizationsResponse() {
        }
        
        public getOrganizationsResponse(IfdOrganization[] getOrganizationsReturn) {
            this.getOrganizationsReturn = getOrganizationsReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedMeasures", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConstrainedMeasuresRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;
        
        public getConstrainedMeasuresRequest() {
        }
        
        public getConstrainedMeasuresRequest(string concept_guid, string property_guid, string[] context_guids, IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedMeasuresResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConstrainedMeasuresResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasureInRelationship[] getConstrainedMeasuresReturn;
        
        public getConstrainedMeasuresResponse() {
        }
        
        public getConstrainedMeasuresResponse(IfdMeasureInRelationship[] getConstrainedMeasuresReturn) {
            this.getConstrainedMeasuresReturn = getConstrainedMeasuresReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConstrainedValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
        
        public getConstrainedValuesRequest() {
        }
        
        public getConstrainedValuesRequest(string concept_guid, string property_guid, string measure_guid, string[] context_guids, IfdLanguage[] languages, string session_id) {
            this.concept_guid = concept_guid;
            this.property_guid = property_guid;
            this.measure_guid = measure_guid;
            this.context_guids = context_guids;
            this.languages = languages;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConstrainedValuesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getConstrainedValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure[] getConstrainedValuesReturn;
        
        public getConstrainedValuesResponse() {
        }
        
        public getConstrainedValuesResponse(IfdMeasure[] getConstrainedValuesReturn) {
            this.getConstrainedValuesReturn = getConstrainedValuesReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserRightsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getCurrentUserRightsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public bool[] getCurrentUserRightsReturn;
        
        public getCurrentUserRightsResponse() {
        }
        
        public getCurrentUserRightsResponse(bool[] getCurrentUserRightsReturn) {
            this.getCurrentUserRightsReturn = getCurrentUserRightsReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextUsers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getContextUsersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
        
        public getContextUsersRequest() {
        }
        
        public getContextUsersRequest(string context_guid, string session_id) {
            this.context_guid = context_guid;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextUsersResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getContextUsersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getContextUsersReturn;
        
        public getContextUsersResponse() {
        }
        
        public getContextUsersResponse(IfdUser[] getContextUsersReturn) {
            this.getContextUsersReturn = getContextUsersReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationMembers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getOrganizationMembersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string organization_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
        
        public getOrganizationMembersRequest() {
        }
        
        public getOrganizationMembersRequest(string organization_guid, string session_id) {
            this.organization_guid = organization_guid;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizationMembersResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getOrganizationMembersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getOrganizationMembersReturn;
        
        public getOrganizationMembersResponse() {
        }
        
        public getOrganizationMembersResponse(IfdUser[] getOrganizationMembersReturn) {
            this.getOrganizationMembersReturn = getOrganizationMembersReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getCurrentUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser getCurrentUserReturn;
        
        public getCurrentUserResponse() {
        }
        
        public getCurrentUserResponse(IfdUser getCurrentUserReturn) {
            this.getCurrentUserReturn = getCurrentUserReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getTestBuffer", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getTestBufferRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string size;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
        
        public getTestBufferRequest() {
        }
        
        public getTestBufferRequest(string size, string session_id) {
            this.size = size;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getTestBufferResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getTestBufferResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName getTestBufferReturn;
        
        public getTestBufferResponse() {
        }
        
        public getTestBufferResponse(IfdName getTestBufferReturn) {
            this.getTestBufferReturn = getTestBufferReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getErrorMessageResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class getErrorMessageResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string getErrorMessageReturn;
        
        public getErrorMessageResponse() {
        }
        
        public getErrorMessageResponse(string getErrorMessageReturn) {
            this.getErrorMessageReturn = getErrorMessageReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string search_criteria;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdConceptTypeEnum[] concept_types;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public searchForConceptsRequest() {
        }
        
        public searchForConceptsRequest(string search_criteria, IfdLanguage[] languages, IfdConceptTypeEnum[] concept_types, string session_id) {
            this.search_criteria = search_criteria;
            this.languages = languages;
            this.concept_types = concept_types;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForConceptsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForConceptsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] searchForConceptsReturn;
        
        public searchForConceptsResponse() {
        }
        
        public searchForConceptsResponse(IfdConcept[] searchForConceptsReturn) {
            this.searchForConceptsReturn = searchForConceptsReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForNames", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForNamesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string search_criteria;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdNameTypeEnum[] name_types;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
        
        public searchForNamesRequest() {
        }
        
        public searchForNamesRequest(string search_criteria, IfdLanguage[] languages, IfdNameTypeEnum[] name_types, string session_id) {
            this.search_criteria = search_criteria;
            this.languages = languages;
            this.name_types = name_types;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForNamesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForNamesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] searchForNamesReturn;
        
        public searchForNamesResponse() {
        }
        
        public searchForNamesResponse(IfdName[] searchForNamesReturn) {
            this.searchForNamesReturn = searchForNamesReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForDuplicates", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForDuplicatesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept concept;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
        
        public searchForDuplicatesRequest() {
        }
        
        public searchForDuplicatesRequest(IfdConcept concept, string session_id) {
            this.concept = concept;
            this.session_id = session_id;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="searchForDuplicatesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class searchForDuplicatesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] searchForDuplicatesReturn;
        
        public searchForDuplicatesResponse() {
        }
        
        public searchForDuplicatesResponse(IfdConcept[] searchForDuplicatesReturn) {
            this.searchForDuplicatesReturn = searchForDuplicatesReturn;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="login", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class loginRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        public loginRequest() {
        }
        
        public loginRequest(string email, string password) {
            this.email = email;
            this.password = password;
        }
    }
}
