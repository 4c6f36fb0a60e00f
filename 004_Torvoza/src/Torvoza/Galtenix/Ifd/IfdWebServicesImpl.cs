/*
 * Describes to WCF the SOAP operations of the IFD web service, which a client channel or generated
 * proxy implements: each method sends one request message object and returns the matching response
 * message object. All operations share the same settings (empty request action, wildcard reply
 * action, XmlSerializer formatting), so a request carries no operation name in its action header
 * and is told apart by its body content. Endpoint configuration refers to the contract by its
 * ConfigurationName string, not by the C# interface name, so renaming the interface leaves
 * configuration working as long as that string stays the same. The interface itself holds no
 * state.
 */
namespace Torvoza.Galtenix.Ifd {
    
    // The IFD web service's contract, as IfdWebServicesImplClient calls it (each operation takes its request
    // message and answers with its response message).
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://server.ifdws.buildingsmart.no", ConfigurationName="Torvoza.Galtenix.Ifd.IfdWebServicesImpl")]
    public interface IfdWebServicesImpl {
        
        /// <summary>
        /// An empty Action makes WCF send an empty SOAPAction instead of one built from the
        /// contract namespace, interface name and method name. ReplyAction "*" leaves the reply's
        /// action unconstrained. XmlSerializerFormat moves these messages from the
        /// DataContractSerializer to XmlSerializer, and with Style and Use left at their defaults
        /// the bodies are document/literal. Every later operation repeats these three settings; an
        /// operation added without them would get a default action and the other serializer, unlike
        /// the rest.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getUsersResponse getUsers(getUsersRequest request);
        
        /// <summary>
        /// No Name is given in OperationContract, so WCF takes each operation's name from its
        /// method name. Renaming a method here therefore renames the operation in the contract
        /// description, even though the empty Action keeps that name out of the SOAPAction header.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addConceptsResponse addConcepts(addConceptsRequest request);
        
        /// <summary>
        /// No operation declares a FaultContract. A SOAP fault returned by the service therefore
        /// reaches the caller as an untyped FaultException, and a transport failure as a
        /// CommunicationException, never as a FaultException with a typed detail. Callers that need
        /// the server's reason must read it from the fault's message or code.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addValuesResponse addValues(addValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addParentsResponse addParents(addParentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addChildrenResponse addChildren(addChildrenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addNamesToConceptResponse addNamesToConcept(addNamesToConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addCommentsToConceptResponse addCommentsToConcept(addCommentsToConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addDefinitionsToConceptResponse addDefinitionsToConcept(addDefinitionsToConceptRequest request);
        
        /// <summary>
        /// Every operation has its own request and response classes, even where two operations look
        /// alike, as addUser and updateUser do. A change to one operation's payload is made in that
        /// operation's message types and leaves the others untouched. Because XmlSerializer builds
        /// each body from these types' public members, changing their members changes the XML sent
        /// or expected.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addUserResponse addUser(addUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addOrganizationsResponse addOrganizations(addOrganizationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addLanguagesResponse addLanguages(addLanguagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addConstrainedValuesResponse addConstrainedValues(addConstrainedValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeConstrainedValuesResponse removeConstrainedValues(removeConstrainedValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addPreferenceResponse addPreference(addPreferenceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addContextOwnersResponse addContextOwners(addContextOwnersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addContextUsersResponse addContextUsers(addContextUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateUserResponse updateUser(updateUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateOrganizationResponse updateOrganization(updateOrganizationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateLanguageResponse updateLanguage(updateLanguageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateConceptResponse updateConcept(updateConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateValueResponse updateValue(updateValueRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateNameResponse updateName(updateNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateDescriptionResponse updateDescription(updateDescriptionRequest request);
        
        /// <summary>
        /// The contract sets no ProtectionLevel on this or any other operation. How request objects
        /// such as this one, including any password fields they hold, are signed or encrypted in
        /// transit therefore depends only on the binding chosen in configuration, not on anything
        /// declared here.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updatePasswordForUserResponse updatePasswordForUser(updatePasswordForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updatePasswordForCurrentUserResponse updatePasswordForCurrentUser(updatePasswordForCurrentUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        correctSpellingForNameResponse correctSpellingForName(correctSpellingForNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        correctSpellingForDescriptionResponse correctSpellingForDescription(correctSpellingForDescriptionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        mergeDuplicatesResponse mergeDuplicates(mergeDuplicatesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeChildFromConceptResponse removeChildFromConcept(removeChildFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeParentFromConceptResponse removeParentFromConcept(removeParentFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeNameFromConceptResponse removeNameFromConcept(removeNameFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeDefinitionFromConceptResponse removeDefinitionFromConcept(removeDefinitionFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeCommentFromConceptResponse removeCommentFromConcept(removeCommentFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeIllustrationFromConceptResponse removeIllustrationFromConcept(removeIllustrationFromConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removePreferenceResponse removePreference(removePreferenceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeContextOwnerResponse removeContextOwner(removeContextOwnerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeContextUserResponse removeContextUser(removeContextUserRequest request);
        
        /// <summary>
        /// Every method is synchronous, and the contract declares no Begin/End or Task-returning
        /// variants. Each call, read or write, holds the caller's thread until the response
        /// arrives, a fault is raised or the binding's send timeout expires. A caller that must not
        /// block has to move the call off its own thread.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getConceptResponse getConcept(getConceptRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getMeasuresForPropertyResponse getMeasuresForProperty(getMeasuresForPropertyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getMeasureResponse getMeasure(getMeasureRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getLanguagesResponse getLanguages(getLanguagesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getContextOwnersResponse getContextOwners(getContextOwnersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getContextsResponse getContexts(getContextsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getAllContextsResponse getAllContexts(getAllContextsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getParentConceptsResponse getParentConcepts(getParentConceptsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getChildrenConceptsResponse getChildrenConcepts(getChildrenConceptsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getConceptsFromNameResponse getConceptsFromName(getConceptsFromNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getOrganizationsResponse getOrganizations(getOrganizationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getConstrainedMeasuresResponse getConstrainedMeasures(getConstrainedMeasuresRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getConstrainedValuesResponse getConstrainedValues(getConstrainedValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getCurrentUserRightsResponse getCurrentUserRights(getCurrentUserRightsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getContextUsersResponse getContextUsers(getContextUsersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getOrganizationMembersResponse getOrganizationMembers(getOrganizationMembersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getCurrentUserResponse getCurrentUser(getCurrentUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getTestBufferResponse getTestBuffer(getTestBufferRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getErrorMessageResponse getErrorMessage(getErrorMessageRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        searchForConceptsResponse searchForConcepts(searchForConceptsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        searchForNamesResponse searchForNames(searchForNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        searchForDuplicatesResponse searchForDuplicates(searchForDuplicatesRequest request);
        
        /// <summary>
        /// The contract sets no SessionMode, and no operation sets IsInitiating or IsTerminating.
        /// WCF therefore enforces no order among calls: login is not required before other
        /// operations, and logout does not close the channel. Any rule about calling login first
        /// has to be kept by the caller or by the service.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        loginResponse login(loginRequest request);
        
        /// <summary>
        /// IsOneWay is left at its default of false here and on every other operation, so each call
        /// is request-reply. Even this one waits for its response message before returning, and a
        /// failure on the service side comes back to the caller as a fault, not silently.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        logoutResponse logout(logoutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        sendPasswordToEmailResponse sendPasswordToEmail(sendPasswordToEmailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getLoggedInUserListResponse getLoggedInUserList(getLoggedInUserListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        getAPIVersionResponse getAPIVersion(getAPIVersionRequest request);
        
        /// <summary>
        /// Declaration order means nothing to WCF. These context operations sit after getAPIVersion
        /// but are matched by their message types and operation names, so members can be reordered
        /// or grouped without changing what goes over the wire.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addContextsResponse addContexts(addContextsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        updateContextResponse updateContext(updateContextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        addNamesToContextResponse addNamesToContext(addNamesToContextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        removeNameFromContextResponse removeNameFromContext(removeNameFromContextRequest request);
        
        /// <summary>
        /// Like every other member, test needs both its OperationContract and XmlSerializerFormat
        /// attributes. A method without OperationContract is not part of the service contract, so
        /// WCF would not map it to any message. A method that dropped XmlSerializerFormat would be
        /// serialized differently from its neighbours.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        testResponse test(testRequest request);
    }
}
