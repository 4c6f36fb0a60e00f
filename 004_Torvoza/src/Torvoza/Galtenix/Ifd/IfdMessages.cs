/*
 * Defines wrapped message contracts for the service client. Each request class is sent as one
 * element named by its WrapperName. Each response class is read from an element whose name adds
 * Response to the operation. The public fields are the child elements, in the sequence that their
 * Order values give. Requests and responses use two different wrapper namespaces. Nearly every
 * request carries session_id as its last member; the few that lack it are marked below.
 */
namespace Torvoza.Galtenix.Ifd {
    
    // The request and response messages of IfdWebServicesImpl's operations that the other files of this
    // client don't hold (written from IfdWebServicesImplClient: the fields each operation fills and reads).
    
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsers", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getUsersRequest {
        
        /// <summary>
        /// An empty Namespace leaves this element unqualified inside the namespaced wrapper. The
        /// element takes the field's name, so renaming the field changes what is sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Response wrappers use a namespace of their own, which differs from the one on every request
    /// class.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUsersResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getUsersResponse {
        
        /// <summary>
        /// Each reply's result comes in a field named after the operation plus Return, a pattern
        /// that every response below follows; the name must match the reply for the field to be
        /// filled.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getUsersReturn;
    }

    /// <summary>
    /// Several concepts go out in one call as a single array element placed ahead of the session
    /// id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] new_concepts;
        
        /// <summary>
        /// session_id comes after the payload here, as in every request that carries it, where it
        /// always has the highest Order.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addConceptsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addConceptsResponse {
        
        /// <summary>
        /// The reply has the same IfdConcept array type as the request, so the sent and returned
        /// concepts can be handled by the same code.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept[] addConceptsReturn;
    }

    /// <summary>
    /// Has the same two-member layout as addConceptsRequest, with IfdValue items in place of
    /// concepts.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue[] values;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addValuesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addValuesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdValue[] addValuesReturn;
    }

    /// <summary>
    /// One concept guid, a list of related concepts and a context guid go out in that order, ahead
    /// of the session id at Order 3.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addParents", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addParentsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        /// <summary>
        /// Each entry is an IfdConceptInRelationship, the same type that the reply returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdConceptInRelationship[] parents;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addParentsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addParentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] addParentsReturn;
    }

    /// <summary>
    /// Has the same member layout as addParentsRequest, with children in place of parents; only the
    /// wrapper name and that one element name differ.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addChildren", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addChildrenRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdConceptInRelationship[] children;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addChildrenResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addChildrenResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] addChildrenReturn;
    }

    /// <summary>
    /// Names are attached to the one concept given by concept_guid, and the whole array goes in a
    /// single call.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addNamesToConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdName[] names;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    /// <summary>
    /// The reply is a list of IfdName items, not the concept they were added to.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addNamesToConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] addNamesToConceptReturn;
    }

    /// <summary>
    /// Comments and definitions share the IfdDescription type, so only the wrapper name and the
    /// field name tell the two operations apart.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addCommentsToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addCommentsToConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdDescription[] comments;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addCommentsToConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addCommentsToConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription[] addCommentsToConceptReturn;
    }

    /// <summary>
    /// Has the same layout as addCommentsToConceptRequest, with definitions at Order 1.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addDefinitionsToConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addDefinitionsToConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdDescription[] definitions;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addDefinitionsToConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addDefinitionsToConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdDescription[] addDefinitionsToConceptReturn;
    }

    /// <summary>
    /// A single user goes out, not an array; the password is its own string element between the
    /// user and the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addUserResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addUserResponse {
        
        /// <summary>
        /// The reply is one IfdUser, matching the single user sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser addUserReturn;
    }

    /// <summary>
    /// Several organizations go out in one array ahead of the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganizations", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addOrganizationsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] organizations;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addOrganizationsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addOrganizationsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] addOrganizationsReturn;
    }

    /// <summary>
    /// Several languages go out in one array ahead of the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguages", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addLanguagesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addLanguagesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addLanguagesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] addLanguagesReturn;
    }

    /// <summary>
    /// Sends six members in a fixed order: the concept, property and measure guids, the value guids
    /// as a string array, the context guid, and then the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addConstrainedValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        /// <summary>
        /// The values are referred to by guid strings only, not sent as IfdValue objects.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] value_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addConstrainedValuesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addConstrainedValuesResponse {
        
        /// <summary>
        /// The reply is one IfdMeasure, not a list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure addConstrainedValuesReturn;
    }

    /// <summary>
    /// Has exactly the same six members as addConstrainedValuesRequest, so only the wrapper name
    /// decides which of the two operations runs.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeConstrainedValues", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeConstrainedValuesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string[] value_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeConstrainedValuesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeConstrainedValuesResponse {
        
        /// <summary>
        /// Like the add operation, this answers with a single IfdMeasure.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure removeConstrainedValuesReturn;
    }

    /// <summary>
    /// Carries a concept guid and a representation guid; removePreferenceRequest below has the same
    /// layout.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addPreference", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addPreferenceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string representation_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    /// <summary>
    /// Reads the reply to removeParentFromConcept as an IfdConceptInRelationship array, the same
    /// type that addParents returns.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeParentFromConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeParentFromConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] removeParentFromConceptReturn;
    }

    /// <summary>
    /// Removal sends a single IfdName object, where addNamesToConcept sends an array.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeNameFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeNameFromConceptResponse {
        
        /// <summary>
        /// The reply is the whole IfdConcept, unlike addNamesToConcept, which answers with names.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeNameFromConceptReturn;
    }

    /// <summary>
    /// The definition to remove is sent as a whole IfdDescription object rather than by guid.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDefinitionFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeDefinitionFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdDescription definition;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeDefinitionFromConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeDefinitionFromConceptResponse {
        
        /// <summary>
        /// The reply is the concept after the change, as one IfdConcept.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeDefinitionFromConceptReturn;
    }

    /// <summary>
    /// Comment removal sends only the comment's guid string, while name and definition removal send
    /// the whole object.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCommentFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeCommentFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string comment_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeCommentFromConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeCommentFromConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeCommentFromConceptReturn;
    }

    /// <summary>
    /// The illustration is named by guid, in the same layout as comment removal.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeIllustrationFromConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeIllustrationFromConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string illustration_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeIllustrationFromConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeIllustrationFromConceptResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept removeIllustrationFromConceptReturn;
    }

    /// <summary>
    /// Has the same three members as addPreferenceRequest; only the wrapper name selects removal.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removePreference", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removePreferenceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string representation_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removePreferenceResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removePreferenceResponse {
        
        /// <summary>
        /// The reply is an IfdOrganization array rather than a concept.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdOrganization[] removePreferenceReturn;
    }

    /// <summary>
    /// A context owner is removed by guid, whereas removeContextUser sends the whole IfdUser.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextOwner", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeContextOwnerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string owner_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextOwnerResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeContextOwnerResponse {
        
        /// <summary>
        /// The reply lists IfdUser items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] removeContextOwnerReturn;
    }

    /// <summary>
    /// The user goes as a full IfdUser object at Order 1, between the context guid and the session
    /// id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeContextUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdUser user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeContextUserResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeContextUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] removeContextUserReturn;
    }

    /// <summary>
    /// Asks for one concept by guid, with an IfdLanguage array at Order 1 ahead of the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getConcept", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getConceptRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getConceptResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getConceptResponse {
        
        /// <summary>
        /// One IfdConcept comes back, not a list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConcept getConceptReturn;
    }

    /// <summary>
    /// Sends the property guid, the context guids as a string array, the languages and then the
    /// session id, in that order.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasuresForProperty", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getMeasuresForPropertyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string property_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasuresForPropertyResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getMeasuresForPropertyResponse {
        
        /// <summary>
        /// The reply is a list of IfdMeasure, where getMeasure returns one.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure[] getMeasuresForPropertyReturn;
    }

    /// <summary>
    /// Has the same four-member layout as getMeasuresForPropertyRequest, with a measure guid in
    /// place of the property guid.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasure", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getMeasureRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string measure_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getMeasureResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getMeasureResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdMeasure getMeasureReturn;
    }

    /// <summary>
    /// Carries only the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguages", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLanguagesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getLanguagesResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getLanguagesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdLanguage[] getLanguagesReturn;
    }

    /// <summary>
    /// Takes one context guid ahead of the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextOwners", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextOwnersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextOwnersResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getContextOwnersResponse {
        
        /// <summary>
        /// Owners come back as IfdUser items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getContextOwnersReturn;
    }

    /// <summary>
    /// Carries only the session id, like getAllContextsRequest, so the wrapper name alone selects
    /// which set of contexts the service returns.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getContextsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getContextsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getContextsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] getContextsReturn;
    }

    /// <summary>
    /// Carries only the session id; see getContextsRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAllContextsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllContextsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getAllContextsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] getAllContextsReturn;
    }

    /// <summary>
    /// Sends five members in a fixed order: the concept guid, context guids, relationship types,
    /// languages and then the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getParentConcepts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getParentConceptsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string[] context_guids;
        
        /// <summary>
        /// These are IfdRelationshipTypeEnum values, the only enum-typed member among these
        /// messages.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public IfdRelationshipTypeEnum[] relationship_types;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public IfdLanguage[] languages;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getParentConceptsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getParentConceptsResponse {
        
        /// <summary>
        /// The parents come back as IfdConceptInRelationship items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdConceptInRelationship[] getParentConceptsReturn;
    }

    /// <summary>
    /// Carries only the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOrganizations", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getOrganizationsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Carries only the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUserRights", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserRightsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Carries only the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurrentUser", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getCurrentUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Sends no session id; the only body member is the int error code.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getErrorMessage", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getErrorMessageRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int error_code;
    }

    /// <summary>
    /// The login reply is one plain string in loginReturn.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="loginResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class loginResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string loginReturn;
    }

    /// <summary>
    /// Carries only the session id to be closed.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="logout", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class logoutRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    /// <summary>
    /// Has no body members, so the reply is an empty wrapper element and there is nothing to read
    /// from it.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="logoutResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class logoutResponse {
    }

    /// <summary>
    /// Sends no session id; the only body member is the email string.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="sendPasswordToEmail", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class sendPasswordToEmailRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string email;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendPasswordToEmailResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class sendPasswordToEmailResponse {
        
        /// <summary>
        /// The reply is a single string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string sendPasswordToEmailReturn;
    }

    /// <summary>
    /// Carries only the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getLoggedInUserList", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getLoggedInUserListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getLoggedInUserListResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getLoggedInUserListResponse {
        
        /// <summary>
        /// The logged-in users come back as IfdUser items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdUser[] getLoggedInUserListReturn;
    }

    /// <summary>
    /// Has no body members at all, so only the wrapper element is sent, without a session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAPIVersion", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class getAPIVersionRequest {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAPIVersionResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class getAPIVersionResponse {
        
        /// <summary>
        /// The version comes back as one plain string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string getAPIVersionReturn;
    }

    /// <summary>
    /// Several contexts go out in one array ahead of the session id, in the same layout as
    /// addConceptsRequest.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addContexts", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addContextsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] new_contexts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addContextsResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addContextsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext[] addContextsReturn;
    }

    /// <summary>
    /// Updates one IfdContext per call, sent whole, not an array.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="updateContext", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class updateContextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext context;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="updateContextResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class updateContextResponse {
        
        /// <summary>
        /// The reply is one IfdContext.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext updateContextReturn;
    }

    /// <summary>
    /// Has the same layout as addNamesToConceptRequest, keyed by context_guid instead of
    /// concept_guid.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToContext", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class addNamesToContextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdName[] names;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="addNamesToContextResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class addNamesToContextResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdName[] addNamesToContextReturn;
    }

    /// <summary>
    /// Removal sends one IfdName object, mirroring removeNameFromConceptRequest for contexts.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromContext", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class removeNameFromContextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="removeNameFromContextResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class removeNameFromContextResponse {
        
        /// <summary>
        /// The reply is the whole IfdContext, not the name that was removed.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public IfdContext removeNameFromContextReturn;
    }

    /// <summary>
    /// Sends three members: an int test id, a text string and then the session id.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="test", WrapperNamespace="http://server.ifdws.buildingsmart.no", IsWrapped=true)]
    public class testRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int test_id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string text;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string session_id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="testResponse", WrapperNamespace="http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped=true)]
    public class testResponse {
        
        /// <summary>
        /// The reply is a single string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string testReturn;
    }
}
