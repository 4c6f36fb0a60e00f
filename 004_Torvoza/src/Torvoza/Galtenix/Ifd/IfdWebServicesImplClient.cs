namespace Torvoza.Galtenix.Ifd {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class IfdWebServicesImplClient : System.ServiceModel.ClientBase<Torvoza.Galtenix.Ifd.IfdWebServicesImpl>, Torvoza.Galtenix.Ifd.IfdWebServicesImpl {
        
        public IfdWebServicesImplClient() {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IfdWebServicesImplClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IfdWebServicesImplClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getUsersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getUsers(Torvoza.Galtenix.Ifd.getUsersRequest request) {
            return base.Channel.getUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getUsers(string session_id) {
            Torvoza.Galtenix.Ifd.getUsersRequest inValue = new Torvoza.Galtenix.Ifd.getUsersRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getUsersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getUsers(inValue);
            return retVal.getUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addConceptsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addConcepts(Torvoza.Galtenix.Ifd.addConceptsRequest request) {
            return base.Channel.addConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] addConcepts(Torvoza.Galtenix.Ifd.IfdConcept[] new_concepts, string session_id) {
            Torvoza.Galtenix.Ifd.addConceptsRequest inValue = new Torvoza.Galtenix.Ifd.addConceptsRequest();
            inValue.new_concepts = new_concepts;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addConceptsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addConcepts(inValue);
            return retVal.addConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addValuesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addValues(Torvoza.Galtenix.Ifd.addValuesRequest request) {
            return base.Channel.addValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdValue[] addValues(Torvoza.Galtenix.Ifd.IfdValue[] values, string session_id) {
            Torvoza.Galtenix.Ifd.addValuesRequest inValue = new Torvoza.Galtenix.Ifd.addValuesRequest();
            inValue.values = values;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addValuesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addValues(inValue);
            return retVal.addValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addParentsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addParents(Torvoza.Galtenix.Ifd.addParentsRequest request) {
            return base.Channel.addParents(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] addParents(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] parents, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.addParentsRequest inValue = new Torvoza.Galtenix.Ifd.addParentsRequest();
            inValue.concept_guid = concept_guid;
            inValue.parents = parents;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addParentsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addParents(inValue);
            return retVal.addParentsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addChildrenResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addChildren(Torvoza.Galtenix.Ifd.addChildrenRequest request) {
            return base.Channel.addChildren(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] addChildren(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] children, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.addChildrenRequest inValue = new Torvoza.Galtenix.Ifd.addChildrenRequest();
            inValue.concept_guid = concept_guid;
            inValue.children = children;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addChildrenResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addChildren(inValue);
            return retVal.addChildrenReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addNamesToConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addNamesToConcept(Torvoza.Galtenix.Ifd.addNamesToConceptRequest request) {
            return base.Channel.addNamesToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] addNamesToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdName[] names, string session_id) {
            Torvoza.Galtenix.Ifd.addNamesToConceptRequest inValue = new Torvoza.Galtenix.Ifd.addNamesToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.names = names;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addNamesToConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addNamesToConcept(inValue);
            return retVal.addNamesToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addCommentsToConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addCommentsToConcept(Torvoza.Galtenix.Ifd.addCommentsToConceptRequest request) {
            return base.Channel.addCommentsToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription[] addCommentsToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription[] comments, string session_id) {
            Torvoza.Galtenix.Ifd.addCommentsToConceptRequest inValue = new Torvoza.Galtenix.Ifd.addCommentsToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.comments = comments;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addCommentsToConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addCommentsToConcept(inValue);
            return retVal.addCommentsToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addDefinitionsToConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addDefinitionsToConcept(Torvoza.Galtenix.Ifd.addDefinitionsToConceptRequest request) {
            return base.Channel.addDefinitionsToConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription[] addDefinitionsToConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription[] definitions, string session_id) {
            Torvoza.Galtenix.Ifd.addDefinitionsToConceptRequest inValue = new Torvoza.Galtenix.Ifd.addDefinitionsToConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.definitions = definitions;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addDefinitionsToConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addDefinitionsToConcept(inValue);
            return retVal.addDefinitionsToConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addUser(Torvoza.Galtenix.Ifd.addUserRequest request) {
            return base.Channel.addUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser addUser(Torvoza.Galtenix.Ifd.IfdUser user, string password, string session_id) {
            Torvoza.Galtenix.Ifd.addUserRequest inValue = new Torvoza.Galtenix.Ifd.addUserRequest();
            inValue.user = user;
            inValue.password = password;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addUser(inValue);
            return retVal.addUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addOrganizationsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addOrganizations(Torvoza.Galtenix.Ifd.addOrganizationsRequest request) {
            return base.Channel.addOrganizations(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] addOrganizations(Torvoza.Galtenix.Ifd.IfdOrganization[] organizations, string session_id) {
            Torvoza.Galtenix.Ifd.addOrganizationsRequest inValue = new Torvoza.Galtenix.Ifd.addOrganizationsRequest();
            inValue.organizations = organizations;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addOrganizationsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addOrganizations(inValue);
            return retVal.addOrganizationsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addLanguagesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addLanguages(Torvoza.Galtenix.Ifd.addLanguagesRequest request) {
            return base.Channel.addLanguages(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage[] addLanguages(Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.addLanguagesRequest inValue = new Torvoza.Galtenix.Ifd.addLanguagesRequest();
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addLanguagesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addLanguages(inValue);
            return retVal.addLanguagesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addConstrainedValuesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addConstrainedValues(Torvoza.Galtenix.Ifd.addConstrainedValuesRequest request) {
            return base.Channel.addConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure addConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.addConstrainedValuesRequest inValue = new Torvoza.Galtenix.Ifd.addConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.value_guids = value_guids;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addConstrainedValuesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addConstrainedValues(inValue);
            return retVal.addConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeConstrainedValuesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeConstrainedValues(Torvoza.Galtenix.Ifd.removeConstrainedValuesRequest request) {
            return base.Channel.removeConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure removeConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] value_guids, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeConstrainedValuesRequest inValue = new Torvoza.Galtenix.Ifd.removeConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.value_guids = value_guids;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeConstrainedValuesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeConstrainedValues(inValue);
            return retVal.removeConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addPreferenceResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addPreference(Torvoza.Galtenix.Ifd.addPreferenceRequest request) {
            return base.Channel.addPreference(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] addPreference(string concept_guid, string representation_guid, string session_id) {
            Torvoza.Galtenix.Ifd.addPreferenceRequest inValue = new Torvoza.Galtenix.Ifd.addPreferenceRequest();
            inValue.concept_guid = concept_guid;
            inValue.representation_guid = representation_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addPreferenceResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addPreference(inValue);
            return retVal.addPreferenceReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addContextOwnersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addContextOwners(Torvoza.Galtenix.Ifd.addContextOwnersRequest request) {
            return base.Channel.addContextOwners(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] addContextOwners(string context_guid, string[] owner_guids, string session_id) {
            Torvoza.Galtenix.Ifd.addContextOwnersRequest inValue = new Torvoza.Galtenix.Ifd.addContextOwnersRequest();
            inValue.context_guid = context_guid;
            inValue.owner_guids = owner_guids;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addContextOwnersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addContextOwners(inValue);
            return retVal.addContextOwnersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addContextUsersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addContextUsers(Torvoza.Galtenix.Ifd.addContextUsersRequest request) {
            return base.Channel.addContextUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] addContextUsers(string context_guid, string[] user_guids, string session_id) {
            Torvoza.Galtenix.Ifd.addContextUsersRequest inValue = new Torvoza.Galtenix.Ifd.addContextUsersRequest();
            inValue.context_guid = context_guid;
            inValue.user_guids = user_guids;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addContextUsersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addContextUsers(inValue);
            return retVal.addContextUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateUser(Torvoza.Galtenix.Ifd.updateUserRequest request) {
            return base.Channel.updateUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser updateUser(Torvoza.Galtenix.Ifd.IfdUser user, string session_id) {
            Torvoza.Galtenix.Ifd.updateUserRequest inValue = new Torvoza.Galtenix.Ifd.updateUserRequest();
            inValue.user = user;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateUser(inValue);
            return retVal.updateUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateOrganizationResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateOrganization(Torvoza.Galtenix.Ifd.updateOrganizationRequest request) {
            return base.Channel.updateOrganization(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization updateOrganization(Torvoza.Galtenix.Ifd.IfdOrganization organization, string session_id) {
            Torvoza.Galtenix.Ifd.updateOrganizationRequest inValue = new Torvoza.Galtenix.Ifd.updateOrganizationRequest();
            inValue.organization = organization;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateOrganizationResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateOrganization(inValue);
            return retVal.updateOrganizationReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateLanguageResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateLanguage(Torvoza.Galtenix.Ifd.updateLanguageRequest request) {
            return base.Channel.updateLanguage(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage updateLanguage(Torvoza.Galtenix.Ifd.IfdLanguage language, string session_id) {
            Torvoza.Galtenix.Ifd.updateLanguageRequest inValue = new Torvoza.Galtenix.Ifd.updateLanguageRequest();
            inValue.language = language;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateLanguageResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateLanguage(inValue);
            return retVal.updateLanguageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateConcept(Torvoza.Galtenix.Ifd.updateConceptRequest request) {
            return base.Channel.updateConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept updateConcept(Torvoza.Galtenix.Ifd.IfdConcept concept, string session_id) {
            Torvoza.Galtenix.Ifd.updateConceptRequest inValue = new Torvoza.Galtenix.Ifd.updateConceptRequest();
            inValue.concept = concept;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateConcept(inValue);
            return retVal.updateConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateValueResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateValue(Torvoza.Galtenix.Ifd.updateValueRequest request) {
            return base.Channel.updateValue(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdValue updateValue(Torvoza.Galtenix.Ifd.IfdValue value, string session_id) {
            Torvoza.Galtenix.Ifd.updateValueRequest inValue = new Torvoza.Galtenix.Ifd.updateValueRequest();
            inValue.value = value;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateValueResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateValue(inValue);
            return retVal.updateValueReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateNameResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateName(Torvoza.Galtenix.Ifd.updateNameRequest request) {
            return base.Channel.updateName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName updateName(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            Torvoza.Galtenix.Ifd.updateNameRequest inValue = new Torvoza.Galtenix.Ifd.updateNameRequest();
            inValue.concept_guid = concept_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateNameResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateName(inValue);
            return retVal.updateNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateDescriptionResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateDescription(Torvoza.Galtenix.Ifd.updateDescriptionRequest request) {
            return base.Channel.updateDescription(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription updateDescription(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription description, string session_id) {
            Torvoza.Galtenix.Ifd.updateDescriptionRequest inValue = new Torvoza.Galtenix.Ifd.updateDescriptionRequest();
            inValue.concept_guid = concept_guid;
            inValue.description = description;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateDescriptionResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateDescription(inValue);
            return retVal.updateDescriptionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updatePasswordForUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updatePasswordForUser(Torvoza.Galtenix.Ifd.updatePasswordForUserRequest request) {
            return base.Channel.updatePasswordForUser(request);
        }
        
        public string updatePasswordForUser(string user_guid, string new_password, string session_id) {
            Torvoza.Galtenix.Ifd.updatePasswordForUserRequest inValue = new Torvoza.Galtenix.Ifd.updatePasswordForUserRequest();
            inValue.user_guid = user_guid;
            inValue.new_password = new_password;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updatePasswordForUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updatePasswordForUser(inValue);
            return retVal.updatePasswordForUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updatePasswordForCurrentUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updatePasswordForCurrentUser(Torvoza.Galtenix.Ifd.updatePasswordForCurrentUserRequest request) {
            return base.Channel.updatePasswordForCurrentUser(request);
        }
        
        public string updatePasswordForCurrentUser(string new_password, string session_id) {
            Torvoza.Galtenix.Ifd.updatePasswordForCurrentUserRequest inValue = new Torvoza.Galtenix.Ifd.updatePasswordForCurrentUserRequest();
            inValue.new_password = new_password;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updatePasswordForCurrentUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updatePasswordForCurrentUser(inValue);
            return retVal.updatePasswordForCurrentUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.correctSpellingForNameResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.correctSpellingForName(Torvoza.Galtenix.Ifd.correctSpellingForNameRequest request) {
            return base.Channel.correctSpellingForName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName correctSpellingForName(Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            Torvoza.Galtenix.Ifd.correctSpellingForNameRequest inValue = new Torvoza.Galtenix.Ifd.correctSpellingForNameRequest();
            inValue.name = name;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.correctSpellingForNameResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).correctSpellingForName(inValue);
            return retVal.correctSpellingForNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.correctSpellingForDescriptionResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.correctSpellingForDescription(Torvoza.Galtenix.Ifd.correctSpellingForDescriptionRequest request) {
            return base.Channel.correctSpellingForDescription(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdDescription correctSpellingForDescription(Torvoza.Galtenix.Ifd.IfdDescription description, string session_id) {
            Torvoza.Galtenix.Ifd.correctSpellingForDescriptionRequest inValue = new Torvoza.Galtenix.Ifd.correctSpellingForDescriptionRequest();
            inValue.description = description;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.correctSpellingForDescriptionResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).correctSpellingForDescription(inValue);
            return retVal.correctSpellingForDescriptionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.mergeDuplicatesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.mergeDuplicates(Torvoza.Galtenix.Ifd.mergeDuplicatesRequest request) {
            return base.Channel.mergeDuplicates(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept mergeDuplicates(string guid_to_keep, string guid_to_merge, string session_id) {
            Torvoza.Galtenix.Ifd.mergeDuplicatesRequest inValue = new Torvoza.Galtenix.Ifd.mergeDuplicatesRequest();
            inValue.guid_to_keep = guid_to_keep;
            inValue.guid_to_merge = guid_to_merge;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.mergeDuplicatesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).mergeDuplicates(inValue);
            return retVal.mergeDuplicatesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeChildFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeChildFromConcept(Torvoza.Galtenix.Ifd.removeChildFromConceptRequest request) {
            return base.Channel.removeChildFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] removeChildFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship child, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeChildFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeChildFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.child = child;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeChildFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeChildFromConcept(inValue);
            return retVal.removeChildFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeParentFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeParentFromConcept(Torvoza.Galtenix.Ifd.removeParentFromConceptRequest request) {
            return base.Channel.removeParentFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] removeParentFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdConceptInRelationship parent, string rel_context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeParentFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeParentFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.parent = parent;
            inValue.rel_context_guid = rel_context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeParentFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeParentFromConcept(inValue);
            return retVal.removeParentFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeNameFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeNameFromConcept(Torvoza.Galtenix.Ifd.removeNameFromConceptRequest request) {
            return base.Channel.removeNameFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeNameFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            Torvoza.Galtenix.Ifd.removeNameFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeNameFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeNameFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeNameFromConcept(inValue);
            return retVal.removeNameFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeDefinitionFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeDefinitionFromConcept(Torvoza.Galtenix.Ifd.removeDefinitionFromConceptRequest request) {
            return base.Channel.removeDefinitionFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeDefinitionFromConcept(string concept_guid, Torvoza.Galtenix.Ifd.IfdDescription definition, string session_id) {
            Torvoza.Galtenix.Ifd.removeDefinitionFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeDefinitionFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.definition = definition;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeDefinitionFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeDefinitionFromConcept(inValue);
            return retVal.removeDefinitionFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeCommentFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeCommentFromConcept(Torvoza.Galtenix.Ifd.removeCommentFromConceptRequest request) {
            return base.Channel.removeCommentFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeCommentFromConcept(string concept_guid, string comment_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeCommentFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeCommentFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.comment_guid = comment_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeCommentFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeCommentFromConcept(inValue);
            return retVal.removeCommentFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeIllustrationFromConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeIllustrationFromConcept(Torvoza.Galtenix.Ifd.removeIllustrationFromConceptRequest request) {
            return base.Channel.removeIllustrationFromConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept removeIllustrationFromConcept(string concept_guid, string illustration_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeIllustrationFromConceptRequest inValue = new Torvoza.Galtenix.Ifd.removeIllustrationFromConceptRequest();
            inValue.concept_guid = concept_guid;
            inValue.illustration_guid = illustration_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeIllustrationFromConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeIllustrationFromConcept(inValue);
            return retVal.removeIllustrationFromConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removePreferenceResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removePreference(Torvoza.Galtenix.Ifd.removePreferenceRequest request) {
            return base.Channel.removePreference(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] removePreference(string concept_guid, string representation_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removePreferenceRequest inValue = new Torvoza.Galtenix.Ifd.removePreferenceRequest();
            inValue.concept_guid = concept_guid;
            inValue.representation_guid = representation_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removePreferenceResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removePreference(inValue);
            return retVal.removePreferenceReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeContextOwnerResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeContextOwner(Torvoza.Galtenix.Ifd.removeContextOwnerRequest request) {
            return base.Channel.removeContextOwner(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] removeContextOwner(string context_guid, string owner_guid, string session_id) {
            Torvoza.Galtenix.Ifd.removeContextOwnerRequest inValue = new Torvoza.Galtenix.Ifd.removeContextOwnerRequest();
            inValue.context_guid = context_guid;
            inValue.owner_guid = owner_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeContextOwnerResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeContextOwner(inValue);
            return retVal.removeContextOwnerReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeContextUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeContextUser(Torvoza.Galtenix.Ifd.removeContextUserRequest request) {
            return base.Channel.removeContextUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] removeContextUser(string context_guid, Torvoza.Galtenix.Ifd.IfdUser user, string session_id) {
            Torvoza.Galtenix.Ifd.removeContextUserRequest inValue = new Torvoza.Galtenix.Ifd.removeContextUserRequest();
            inValue.context_guid = context_guid;
            inValue.user = user;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeContextUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeContextUser(inValue);
            return retVal.removeContextUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getConceptResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getConcept(Torvoza.Galtenix.Ifd.getConceptRequest request) {
            return base.Channel.getConcept(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept getConcept(string guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getConceptRequest inValue = new Torvoza.Galtenix.Ifd.getConceptRequest();
            inValue.guid = guid;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getConceptResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getConcept(inValue);
            return retVal.getConceptReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getMeasuresForPropertyResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getMeasuresForProperty(Torvoza.Galtenix.Ifd.getMeasuresForPropertyRequest request) {
            return base.Channel.getMeasuresForProperty(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure[] getMeasuresForProperty(string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getMeasuresForPropertyRequest inValue = new Torvoza.Galtenix.Ifd.getMeasuresForPropertyRequest();
            inValue.property_guid = property_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getMeasuresForPropertyResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getMeasuresForProperty(inValue);
            return retVal.getMeasuresForPropertyReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getMeasureResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getMeasure(Torvoza.Galtenix.Ifd.getMeasureRequest request) {
            return base.Channel.getMeasure(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure getMeasure(string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getMeasureRequest inValue = new Torvoza.Galtenix.Ifd.getMeasureRequest();
            inValue.measure_guid = measure_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getMeasureResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getMeasure(inValue);
            return retVal.getMeasureReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getLanguagesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getLanguages(Torvoza.Galtenix.Ifd.getLanguagesRequest request) {
            return base.Channel.getLanguages(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdLanguage[] getLanguages(string session_id) {
            Torvoza.Galtenix.Ifd.getLanguagesRequest inValue = new Torvoza.Galtenix.Ifd.getLanguagesRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getLanguagesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getLanguages(inValue);
            return retVal.getLanguagesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getContextOwnersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getContextOwners(Torvoza.Galtenix.Ifd.getContextOwnersRequest request) {
            return base.Channel.getContextOwners(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getContextOwners(string context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.getContextOwnersRequest inValue = new Torvoza.Galtenix.Ifd.getContextOwnersRequest();
            inValue.context_guid = context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getContextOwnersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getContextOwners(inValue);
            return retVal.getContextOwnersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getContextsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getContexts(Torvoza.Galtenix.Ifd.getContextsRequest request) {
            return base.Channel.getContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] getContexts(string session_id) {
            Torvoza.Galtenix.Ifd.getContextsRequest inValue = new Torvoza.Galtenix.Ifd.getContextsRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getContextsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getContexts(inValue);
            return retVal.getContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getAllContextsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getAllContexts(Torvoza.Galtenix.Ifd.getAllContextsRequest request) {
            return base.Channel.getAllContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] getAllContexts(string session_id) {
            Torvoza.Galtenix.Ifd.getAllContextsRequest inValue = new Torvoza.Galtenix.Ifd.getAllContextsRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getAllContextsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getAllContexts(inValue);
            return retVal.getAllContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getParentConceptsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getParentConcepts(Torvoza.Galtenix.Ifd.getParentConceptsRequest request) {
            return base.Channel.getParentConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] getParentConcepts(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getParentConceptsRequest inValue = new Torvoza.Galtenix.Ifd.getParentConceptsRequest();
            inValue.concept_guid = concept_guid;
            inValue.context_guids = context_guids;
            inValue.relationship_types = relationship_types;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getParentConceptsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getParentConcepts(inValue);
            return retVal.getParentConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getChildrenConceptsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getChildrenConcepts(Torvoza.Galtenix.Ifd.getChildrenConceptsRequest request) {
            return base.Channel.getChildrenConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConceptInRelationship[] getChildrenConcepts(string concept_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdRelationshipTypeEnum[] relationship_types, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getChildrenConceptsRequest inValue = new Torvoza.Galtenix.Ifd.getChildrenConceptsRequest();
            inValue.concept_guid = concept_guid;
            inValue.context_guids = context_guids;
            inValue.relationship_types = relationship_types;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getChildrenConceptsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getChildrenConcepts(inValue);
            return retVal.getChildrenConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getConceptsFromNameResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getConceptsFromName(Torvoza.Galtenix.Ifd.getConceptsFromNameRequest request) {
            return base.Channel.getConceptsFromName(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] getConceptsFromName(string name_guid, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getConceptsFromNameRequest inValue = new Torvoza.Galtenix.Ifd.getConceptsFromNameRequest();
            inValue.name_guid = name_guid;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getConceptsFromNameResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getConceptsFromName(inValue);
            return retVal.getConceptsFromNameReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getOrganizationsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getOrganizations(Torvoza.Galtenix.Ifd.getOrganizationsRequest request) {
            return base.Channel.getOrganizations(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdOrganization[] getOrganizations(string session_id) {
            Torvoza.Galtenix.Ifd.getOrganizationsRequest inValue = new Torvoza.Galtenix.Ifd.getOrganizationsRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getOrganizationsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getOrganizations(inValue);
            return retVal.getOrganizationsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getConstrainedMeasuresResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getConstrainedMeasures(Torvoza.Galtenix.Ifd.getConstrainedMeasuresRequest request) {
            return base.Channel.getConstrainedMeasures(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasureInRelationship[] getConstrainedMeasures(string concept_guid, string property_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getConstrainedMeasuresRequest inValue = new Torvoza.Galtenix.Ifd.getConstrainedMeasuresRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getConstrainedMeasuresResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getConstrainedMeasures(inValue);
            return retVal.getConstrainedMeasuresReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getConstrainedValuesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getConstrainedValues(Torvoza.Galtenix.Ifd.getConstrainedValuesRequest request) {
            return base.Channel.getConstrainedValues(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdMeasure[] getConstrainedValues(string concept_guid, string property_guid, string measure_guid, string[] context_guids, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, string session_id) {
            Torvoza.Galtenix.Ifd.getConstrainedValuesRequest inValue = new Torvoza.Galtenix.Ifd.getConstrainedValuesRequest();
            inValue.concept_guid = concept_guid;
            inValue.property_guid = property_guid;
            inValue.measure_guid = measure_guid;
            inValue.context_guids = context_guids;
            inValue.languages = languages;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getConstrainedValuesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getConstrainedValues(inValue);
            return retVal.getConstrainedValuesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getCurrentUserRightsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getCurrentUserRights(Torvoza.Galtenix.Ifd.getCurrentUserRightsRequest request) {
            return base.Channel.getCurrentUserRights(request);
        }
        
        public bool[] getCurrentUserRights(string session_id) {
            Torvoza.Galtenix.Ifd.getCurrentUserRightsRequest inValue = new Torvoza.Galtenix.Ifd.getCurrentUserRightsRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getCurrentUserRightsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getCurrentUserRights(inValue);
            return retVal.getCurrentUserRightsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getContextUsersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getContextUsers(Torvoza.Galtenix.Ifd.getContextUsersRequest request) {
            return base.Channel.getContextUsers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getContextUsers(string context_guid, string session_id) {
            Torvoza.Galtenix.Ifd.getContextUsersRequest inValue = new Torvoza.Galtenix.Ifd.getContextUsersRequest();
            inValue.context_guid = context_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getContextUsersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getContextUsers(inValue);
            return retVal.getContextUsersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getOrganizationMembersResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getOrganizationMembers(Torvoza.Galtenix.Ifd.getOrganizationMembersRequest request) {
            return base.Channel.getOrganizationMembers(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getOrganizationMembers(string organization_guid, string session_id) {
            Torvoza.Galtenix.Ifd.getOrganizationMembersRequest inValue = new Torvoza.Galtenix.Ifd.getOrganizationMembersRequest();
            inValue.organization_guid = organization_guid;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getOrganizationMembersResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getOrganizationMembers(inValue);
            return retVal.getOrganizationMembersReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getCurrentUserResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getCurrentUser(Torvoza.Galtenix.Ifd.getCurrentUserRequest request) {
            return base.Channel.getCurrentUser(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser getCurrentUser(string session_id) {
            Torvoza.Galtenix.Ifd.getCurrentUserRequest inValue = new Torvoza.Galtenix.Ifd.getCurrentUserRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getCurrentUserResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getCurrentUser(inValue);
            return retVal.getCurrentUserReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getTestBufferResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getTestBuffer(Torvoza.Galtenix.Ifd.getTestBufferRequest request) {
            return base.Channel.getTestBuffer(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName getTestBuffer(string size, string session_id) {
            Torvoza.Galtenix.Ifd.getTestBufferRequest inValue = new Torvoza.Galtenix.Ifd.getTestBufferRequest();
            inValue.size = size;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getTestBufferResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getTestBuffer(inValue);
            return retVal.getTestBufferReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getErrorMessageResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getErrorMessage(Torvoza.Galtenix.Ifd.getErrorMessageRequest request) {
            return base.Channel.getErrorMessage(request);
        }
        
        public string getErrorMessage(int error_code) {
            Torvoza.Galtenix.Ifd.getErrorMessageRequest inValue = new Torvoza.Galtenix.Ifd.getErrorMessageRequest();
            inValue.error_code = error_code;
            Torvoza.Galtenix.Ifd.getErrorMessageResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getErrorMessage(inValue);
            return retVal.getErrorMessageReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.searchForConceptsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.searchForConcepts(Torvoza.Galtenix.Ifd.searchForConceptsRequest request) {
            return base.Channel.searchForConcepts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] searchForConcepts(string search_criteria, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, Torvoza.Galtenix.Ifd.IfdConceptTypeEnum[] concept_types, string session_id) {
            Torvoza.Galtenix.Ifd.searchForConceptsRequest inValue = new Torvoza.Galtenix.Ifd.searchForConceptsRequest();
            inValue.search_criteria = search_criteria;
            inValue.languages = languages;
            inValue.concept_types = concept_types;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.searchForConceptsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).searchForConcepts(inValue);
            return retVal.searchForConceptsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.searchForNamesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.searchForNames(Torvoza.Galtenix.Ifd.searchForNamesRequest request) {
            return base.Channel.searchForNames(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] searchForNames(string search_criteria, Torvoza.Galtenix.Ifd.IfdLanguage[] languages, Torvoza.Galtenix.Ifd.IfdNameTypeEnum[] name_types, string session_id) {
            Torvoza.Galtenix.Ifd.searchForNamesRequest inValue = new Torvoza.Galtenix.Ifd.searchForNamesRequest();
            inValue.search_criteria = search_criteria;
            inValue.languages = languages;
            inValue.name_types = name_types;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.searchForNamesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).searchForNames(inValue);
            return retVal.searchForNamesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.searchForDuplicatesResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.searchForDuplicates(Torvoza.Galtenix.Ifd.searchForDuplicatesRequest request) {
            return base.Channel.searchForDuplicates(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdConcept[] searchForDuplicates(Torvoza.Galtenix.Ifd.IfdConcept concept, string session_id) {
            Torvoza.Galtenix.Ifd.searchForDuplicatesRequest inValue = new Torvoza.Galtenix.Ifd.searchForDuplicatesRequest();
            inValue.concept = concept;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.searchForDuplicatesResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).searchForDuplicates(inValue);
            return retVal.searchForDuplicatesReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.loginResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.login(Torvoza.Galtenix.Ifd.loginRequest request) {
            return base.Channel.login(request);
        }
        
        public string login(string email, string password) {
            Torvoza.Galtenix.Ifd.loginRequest inValue = new Torvoza.Galtenix.Ifd.loginRequest();
            inValue.email = email;
            inValue.password = password;
            Torvoza.Galtenix.Ifd.loginResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).login(inValue);
            return retVal.loginReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.logoutResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.logout(Torvoza.Galtenix.Ifd.logoutRequest request) {
            return base.Channel.logout(request);
        }
        
        public void logout(string session_id) {
            Torvoza.Galtenix.Ifd.logoutRequest inValue = new Torvoza.Galtenix.Ifd.logoutRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.logoutResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).logout(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.sendPasswordToEmailResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.sendPasswordToEmail(Torvoza.Galtenix.Ifd.sendPasswordToEmailRequest request) {
            return base.Channel.sendPasswordToEmail(request);
        }
        
        public string sendPasswordToEmail(string email) {
            Torvoza.Galtenix.Ifd.sendPasswordToEmailRequest inValue = new Torvoza.Galtenix.Ifd.sendPasswordToEmailRequest();
            inValue.email = email;
            Torvoza.Galtenix.Ifd.sendPasswordToEmailResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).sendPasswordToEmail(inValue);
            return retVal.sendPasswordToEmailReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getLoggedInUserListResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getLoggedInUserList(Torvoza.Galtenix.Ifd.getLoggedInUserListRequest request) {
            return base.Channel.getLoggedInUserList(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdUser[] getLoggedInUserList(string session_id) {
            Torvoza.Galtenix.Ifd.getLoggedInUserListRequest inValue = new Torvoza.Galtenix.Ifd.getLoggedInUserListRequest();
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.getLoggedInUserListResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getLoggedInUserList(inValue);
            return retVal.getLoggedInUserListReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.getAPIVersionResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.getAPIVersion(Torvoza.Galtenix.Ifd.getAPIVersionRequest request) {
            return base.Channel.getAPIVersion(request);
        }
        
        public string getAPIVersion() {
            Torvoza.Galtenix.Ifd.getAPIVersionRequest inValue = new Torvoza.Galtenix.Ifd.getAPIVersionRequest();
            Torvoza.Galtenix.Ifd.getAPIVersionResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).getAPIVersion(inValue);
            return retVal.getAPIVersionReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addContextsResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addContexts(Torvoza.Galtenix.Ifd.addContextsRequest request) {
            return base.Channel.addContexts(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext[] addContexts(Torvoza.Galtenix.Ifd.IfdContext[] new_contexts, string session_id) {
            Torvoza.Galtenix.Ifd.addContextsRequest inValue = new Torvoza.Galtenix.Ifd.addContextsRequest();
            inValue.new_contexts = new_contexts;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addContextsResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addContexts(inValue);
            return retVal.addContextsReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.updateContextResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.updateContext(Torvoza.Galtenix.Ifd.updateContextRequest request) {
            return base.Channel.updateContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext updateContext(Torvoza.Galtenix.Ifd.IfdContext context, string session_id) {
            Torvoza.Galtenix.Ifd.updateContextRequest inValue = new Torvoza.Galtenix.Ifd.updateContextRequest();
            inValue.context = context;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.updateContextResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).updateContext(inValue);
            return retVal.updateContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.addNamesToContextResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.addNamesToContext(Torvoza.Galtenix.Ifd.addNamesToContextRequest request) {
            return base.Channel.addNamesToContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdName[] addNamesToContext(string context_guid, Torvoza.Galtenix.Ifd.IfdName[] names, string session_id) {
            Torvoza.Galtenix.Ifd.addNamesToContextRequest inValue = new Torvoza.Galtenix.Ifd.addNamesToContextRequest();
            inValue.context_guid = context_guid;
            inValue.names = names;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.addNamesToContextResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).addNamesToContext(inValue);
            return retVal.addNamesToContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.removeNameFromContextResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.removeNameFromContext(Torvoza.Galtenix.Ifd.removeNameFromContextRequest request) {
            return base.Channel.removeNameFromContext(request);
        }
        
        public Torvoza.Galtenix.Ifd.IfdContext removeNameFromContext(string context_guid, Torvoza.Galtenix.Ifd.IfdName name, string session_id) {
            Torvoza.Galtenix.Ifd.removeNameFromContextRequest inValue = new Torvoza.Galtenix.Ifd.removeNameFromContextRequest();
            inValue.context_guid = context_guid;
            inValue.name = name;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.removeNameFromContextResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).removeNameFromContext(inValue);
            return retVal.removeNameFromContextReturn;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Torvoza.Galtenix.Ifd.testResponse Torvoza.Galtenix.Ifd.IfdWebServicesImpl.test(Torvoza.Galtenix.Ifd.testRequest request) {
            return base.Channel.test(request);
        }
        
        public string test(int test_id, string text, string session_id) {
            Torvoza.Galtenix.Ifd.testRequest inValue = new Torvoza.Galtenix.Ifd.testRequest();
            inValue.test_id = test_id;
            inValue.text = text;
            inValue.session_id = session_id;
            Torvoza.Galtenix.Ifd.testResponse retVal = ((Torvoza.Galtenix.Ifd.IfdWebServicesImpl)(this)).test(inValue);
            return retVal.testReturn;
        }
    }
}
