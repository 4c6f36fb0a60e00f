/*
 * Defines the wrapped SOAP message contracts a WCF client exchanges with a remote dictionary
 * service. Each request class holds one operation's arguments and each response class holds that
 * operation's single return value. A caller builds a request, either with the empty constructor
 * and field assignments or with the full constructor, and hands it to the channel. The channel
 * writes every body member as an unqualified element, in Order sequence, inside a wrapper element
 * named by WrapperName. On the way back it fills the matching response class, and no class here
 * shares state with another or runs logic beyond storing what it is given.
 */
namespace Torvoza.Galtenix.Ifd {
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// The debugger steps over this class's members, and editors hide it from member lists under
    /// default settings. IsWrapped makes WCF nest the body inside an element named
    /// addPreferenceResponse in the given WrapperNamespace. Every response class in this file uses
    /// this same response namespace, which differs from the one the request classes use, so each
    /// direction keeps its own string.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addPreferenceResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class addPreferenceResponse
    {
        
        /// <summary>
        /// No Name is set, so the field name itself becomes the element name, and Namespace ""
        /// leaves that element unqualified; renaming the field changes the XML this class maps.
        /// This is the only body member, so the whole result sits here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdOrganization[] addPreferenceReturn;
        
        /// <summary>
        /// Leaves addPreferenceReturn null; it holds nothing until the caller or the channel
        /// assigns it.
        /// </summary>
        public addPreferenceResponse() {
        }
        
        public addPreferenceResponse(IfdOrganization[] addPreferenceReturn) {
            // Stores the array reference as given rather than a copy, so later changes the caller
            // makes to that array show through this field; a null argument stays null.
            this.addPreferenceReturn = addPreferenceReturn;
        }
    }

    /// <summary>
    /// Request wrappers take the bare operation name as WrapperName, without the Request suffix the
    /// class name carries. They use a namespace different from the responses', and the wrapper
    /// element's name and namespace come from these strings, not from the class name.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addContextOwners", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class addContextOwnersRequest
    {
        
        /// <summary>
        /// Order fixes the element sequence in the body. For example, addContextOwnersRequest("c1",
        /// new[] { "o1", "o2" }, "s1") produces a wrapper holding context_guid c1, then owner_guids
        /// with two entries, then session_id s1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string context_guid;
        
        /// <summary>
        /// Owner identifiers travel as plain strings; nothing in this class checks their format,
        /// null entries or duplicates before sending.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string[] owner_guids;
        
        /// <summary>
        /// In every request class in this file, session_id carries the highest Order, so it is
        /// always the last element. A member inserted ahead of it needs the later Order values
        /// renumbered to keep that sequence.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        /// <summary>
        /// Leaves context_guid, owner_guids and session_id null until they are assigned one by one.
        /// </summary>
        public addContextOwnersRequest() {
        }
        
        /// <summary>
        /// Assigns the three arguments in the same order as their body Order values, with no
        /// validation; the array is kept by reference.
        /// </summary>
        public addContextOwnersRequest(string context_guid, string[] owner_guids, string session_id) {
            this.context_guid = context_guid;
            this.owner_guids = owner_guids;
            this.session_id = session_id;
        }
    }

    /// <summary>
    /// The owners come back as a single Order 0 array of full IfdUser objects rather than as guid
    /// strings, so the reply's shape differs from the request's owner_guids.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addContextOwnersResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class addContextOwnersResponse
    {
        
        /// <summary>
        /// Null when built with the empty constructor and never assigned; an empty array and a null
        /// field are distinct states here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdUser[] addContextOwnersReturn;
        
        public addContextOwnersResponse() {
        }
        
        public addContextOwnersResponse(IfdUser[] addContextOwnersReturn) {
            this.addContextOwnersReturn = addContextOwnersReturn;
        }
    }

    /// <summary>
    /// Shares the shape of addContextOwnersRequest and differs only in wrapper name and in the
    /// array field's name, which is also its element name.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addContextUsers", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class addContextUsersRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string context_guid;
        
        /// <summary>
        /// Sent at Order 1, between the context guid and the session id; the array reference is
        /// kept as given and its entries go unchecked.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string[] user_guids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        public addContextUsersRequest() {
        }
        
        /// <summary>
        /// Assigns context_guid, user_guids and session_id in their body order without validation.
        /// </summary>
        public addContextUsersRequest(string context_guid, string[] user_guids, string session_id) {
            this.context_guid = context_guid;
            this.user_guids = user_guids;
            this.session_id = session_id;
        }
    }

    /// <summary>
    /// Like addContextOwnersResponse, the reply is an IfdUser array at Order 0, under its own
    /// wrapper name.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "addContextUsersResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class addContextUsersResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdUser[] addContextUsersReturn;
        
        public addContextUsersResponse() {
        }
        
        public addContextUsersResponse(IfdUser[] addContextUsersReturn) {
            // The array is kept by reference, so callers reading it share it with this instance.
            this.addContextUsersReturn = addContextUsersReturn;
        }
    }

    /// <summary>
    /// Sends a whole IfdUser object instead of a guid plus changed fields, so the user's own
    /// serialization decides what reaches the service.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateUser", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateUserRequest
    {
        
        /// <summary>
        /// Order 0 puts the user element before session_id. This class writes only the user field
        /// and sets none of the IfdUser's own contents.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdUser user;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updateUserRequest() {
        }
        
        /// <summary>
        /// Stores both references as given; a null user is not rejected here.
        /// </summary>
        public updateUserRequest(IfdUser user, string session_id) {
            this.user = user;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateUserResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateUserResponse
    {
        
        /// <summary>
        /// The reply carries one IfdUser rather than an array, unlike the context membership
        /// responses.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdUser updateUserReturn;
        
        public updateUserResponse() {
        }
        
        public updateUserResponse(IfdUser updateUserReturn) {
            this.updateUserReturn = updateUserReturn;
        }
    }

    /// <summary>
    /// Follows the same object-plus-session pattern as updateUserRequest, with an IfdOrganization
    /// in place of the user.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateOrganization", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateOrganizationRequest
    {
        
        /// <summary>
        /// The organization object travels whole at Order 0; its inner elements follow
        /// IfdOrganization's own serialization.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdOrganization organization;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updateOrganizationRequest() {
        }
        
        /// <summary>
        /// Assigns organization and session_id in body order, with no checks.
        /// </summary>
        public updateOrganizationRequest(IfdOrganization organization, string session_id) {
            this.organization = organization;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateOrganizationResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateOrganizationResponse
    {
        
        /// <summary>
        /// A single IfdOrganization comes back at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdOrganization updateOrganizationReturn;
        
        public updateOrganizationResponse() {
        }
        
        public updateOrganizationResponse(IfdOrganization updateOrganizationReturn) {
            this.updateOrganizationReturn = updateOrganizationReturn;
        }
    }

    /// <summary>
    /// Same object-plus-session pattern, carrying an IfdLanguage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateLanguage", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateLanguageRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdLanguage language;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updateLanguageRequest() {
        }
        
        /// <summary>
        /// Stores the language reference and session id as given.
        /// </summary>
        public updateLanguageRequest(IfdLanguage language, string session_id) {
            this.language = language;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateLanguageResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateLanguageResponse
    {
        
        /// <summary>
        /// A single IfdLanguage comes back at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdLanguage updateLanguageReturn;
        
        public updateLanguageResponse() {
        }
        
        public updateLanguageResponse(IfdLanguage updateLanguageReturn) {
            this.updateLanguageReturn = updateLanguageReturn;
        }
    }

    /// <summary>
    /// Same object-plus-session pattern, carrying a whole IfdConcept.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateConcept", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateConceptRequest
    {
        
        /// <summary>
        /// The concept object travels whole at Order 0, ahead of session_id.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdConcept concept;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updateConceptRequest() {
        }
        
        public updateConceptRequest(IfdConcept concept, string session_id) {
            this.concept = concept;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateConceptResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateConceptResponse
    {
        
        /// <summary>
        /// A single IfdConcept comes back at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdConcept updateConceptReturn;
        
        public updateConceptResponse() {
        }
        
        public updateConceptResponse(IfdConcept updateConceptReturn) {
            this.updateConceptReturn = updateConceptReturn;
        }
    }

    /// <summary>
    /// Same object-plus-session pattern, carrying an IfdValue.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateValue", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateValueRequest
    {
        
        /// <summary>
        /// In C#, value is only a contextual keyword inside accessors, so it is an ordinary field
        /// name here. With no Name set, it also becomes the element name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdValue value;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updateValueRequest() {
        }
        
        /// <summary>
        /// this.value is needed because the parameter has the same name as the field; without it
        /// the assignment would target the parameter.
        /// </summary>
        public updateValueRequest(IfdValue value, string session_id) {
            this.value = value;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateValueResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateValueResponse
    {
        
        /// <summary>
        /// A single IfdValue comes back at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdValue updateValueReturn;
        
        public updateValueResponse() {
        }
        
        public updateValueResponse(IfdValue updateValueReturn) {
            this.updateValueReturn = updateValueReturn;
        }
    }

    /// <summary>
    /// Unlike the whole-object updates, this request names the concept by guid and sends the
    /// IfdName beside it, giving three body members.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateName", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateNameRequest
    {
        
        /// <summary>
        /// The concept guid is Order 0, so it precedes the name object in the wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        public updateNameRequest() {
        }
        
        /// <summary>
        /// Assigns concept_guid, name and session_id in body order; none of them is checked for
        /// null.
        /// </summary>
        public updateNameRequest(string concept_guid, IfdName name, string session_id) {
            this.concept_guid = concept_guid;
            this.name = name;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateNameResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateNameResponse
    {
        
        /// <summary>
        /// Only the IfdName comes back, not the concept it belongs to.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdName updateNameReturn;
        
        public updateNameResponse() {
        }
        
        public updateNameResponse(IfdName updateNameReturn) {
            this.updateNameReturn = updateNameReturn;
        }
    }

    /// <summary>
    /// Mirrors updateNameRequest, with an IfdDescription at Order 1 between the concept guid and
    /// the session id.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateDescription", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updateDescriptionRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string concept_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdDescription description;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        public updateDescriptionRequest() {
        }
        
        /// <summary>
        /// Assigns the three arguments in body order, with no validation.
        /// </summary>
        public updateDescriptionRequest(string concept_guid, IfdDescription description, string session_id) {
            this.concept_guid = concept_guid;
            this.description = description;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updateDescriptionResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updateDescriptionResponse
    {
        
        /// <summary>
        /// Only the IfdDescription comes back at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdDescription updateDescriptionReturn;
        
        public updateDescriptionResponse() {
        }
        
        public updateDescriptionResponse(IfdDescription updateDescriptionReturn) {
            this.updateDescriptionReturn = updateDescriptionReturn;
        }
    }

    /// <summary>
    /// Targets a user chosen by guid. updatePasswordForCurrentUserRequest below has no guid and
    /// relies on session_id alone to say whose password changes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updatePasswordForUser", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updatePasswordForUserRequest
    {
        
        /// <summary>
        /// Order 0, followed by new_password at Order 1 and session_id at Order 2; swapping the
        /// first two constructor arguments sends them swapped, since both are strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string user_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string new_password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        public updatePasswordForUserRequest() {
        }
        
        /// <summary>
        /// All three parameters are strings, so the compiler cannot catch a mix-up in argument
        /// order.
        /// </summary>
        public updatePasswordForUserRequest(string user_guid, string new_password, string session_id) {
            this.user_guid = user_guid;
            this.new_password = new_password;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updatePasswordForUserResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updatePasswordForUserResponse
    {
        
        /// <summary>
        /// The reply is a plain string rather than an entity object.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string updatePasswordForUserReturn;
        
        public updatePasswordForUserResponse() {
        }
        
        public updatePasswordForUserResponse(string updatePasswordForUserReturn) {
            this.updatePasswordForUserReturn = updatePasswordForUserReturn;
        }
    }

    /// <summary>
    /// Carries only the new password and the session, so it has two body members instead of three.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updatePasswordForCurrentUser", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class updatePasswordForCurrentUserRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string new_password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public updatePasswordForCurrentUserRequest() {
        }
        
        /// <summary>
        /// Assigns new_password before session_id, matching their Order values 0 and 1.
        /// </summary>
        public updatePasswordForCurrentUserRequest(string new_password, string session_id) {
            this.new_password = new_password;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "updatePasswordForCurrentUserResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class updatePasswordForCurrentUserResponse
    {
        
        /// <summary>
        /// As with the per-user variant, the reply is a single string at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string updatePasswordForCurrentUserReturn;
        
        public updatePasswordForCurrentUserResponse() {
        }
        
        public updatePasswordForCurrentUserResponse(string updatePasswordForCurrentUserReturn) {
            this.updatePasswordForCurrentUserReturn = updatePasswordForCurrentUserReturn;
        }
    }

    /// <summary>
    /// Sends only the IfdName and the session, with no concept guid, unlike updateNameRequest.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "correctSpellingForName", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class correctSpellingForNameRequest
    {
        
        /// <summary>
        /// The name object travels whole at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdName name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public correctSpellingForNameRequest() {
        }
        
        public correctSpellingForNameRequest(IfdName name, string session_id) {
            this.name = name;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "correctSpellingForNameResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class correctSpellingForNameResponse
    {
        
        /// <summary>
        /// The reply is an IfdName at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdName correctSpellingForNameReturn;
        
        public correctSpellingForNameResponse() {
        }
        
        public correctSpellingForNameResponse(IfdName correctSpellingForNameReturn) {
            this.correctSpellingForNameReturn = correctSpellingForNameReturn;
        }
    }

    /// <summary>
    /// Counterpart of correctSpellingForNameRequest for descriptions: an IfdDescription plus the
    /// session, with no concept guid.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "correctSpellingForDescription", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class correctSpellingForDescriptionRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdDescription description;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string session_id;
        
        public correctSpellingForDescriptionRequest() {
        }
        
        public correctSpellingForDescriptionRequest(IfdDescription description, string session_id) {
            this.description = description;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "correctSpellingForDescriptionResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class correctSpellingForDescriptionResponse
    {
        
        /// <summary>
        /// The reply is an IfdDescription at Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdDescription correctSpellingForDescriptionReturn;
        
        public correctSpellingForDescriptionResponse() {
        }
        
        public correctSpellingForDescriptionResponse(IfdDescription correctSpellingForDescriptionReturn) {
            this.correctSpellingForDescriptionReturn = correctSpellingForDescriptionReturn;
        }
    }

    /// <summary>
    /// Names two records by guid; the field names and their Order values, keep then merge, carry
    /// the distinction.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "mergeDuplicates", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class mergeDuplicatesRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string guid_to_keep;
        
        /// <summary>
        /// Order 1 places this after guid_to_keep. Both fields are strings, so nothing but position
        /// tells them apart in the constructor.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public string guid_to_merge;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string session_id;
        
        public mergeDuplicatesRequest() {
        }
        
        /// <summary>
        /// Passing the guids in the wrong order sends them in the wrong order, because the
        /// constructor assigns them as given without checks.
        /// </summary>
        public mergeDuplicatesRequest(string guid_to_keep, string guid_to_merge, string session_id) {
            this.guid_to_keep = guid_to_keep;
            this.guid_to_merge = guid_to_merge;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "mergeDuplicatesResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class mergeDuplicatesResponse
    {
        
        /// <summary>
        /// The reply is one IfdConcept, not a pair or an array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdConcept mergeDuplicatesReturn;
        
        public mergeDuplicatesResponse() {
        }
        
        public mergeDuplicatesResponse(IfdConcept mergeDuplicatesReturn) {
            this.mergeDuplicatesReturn = mergeDuplicatesReturn;
        }
    }

    /// <summary>
    /// Carries four body members, the most of any class here, with session_id last at Order 3.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "removeChildFromConcept", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class removeChildFromConceptRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string concept_guid;
        
        /// <summary>
        /// The child is sent as a whole IfdConceptInRelationship object at Order 1, not as a guid.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdConceptInRelationship child;
        
        /// <summary>
        /// A separate guid string at Order 2, between the child object and session_id.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string session_id;
        
        public removeChildFromConceptRequest() {
        }
        
        /// <summary>
        /// Assigns the four arguments in body order, with no validation; a null child or guid is
        /// sent as it stands.
        /// </summary>
        public removeChildFromConceptRequest(string concept_guid, IfdConceptInRelationship child, string rel_context_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.child = child;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "removeChildFromConceptResponse", WrapperNamespace = "http://services.ifd-library.org/ifdws56/services/ifdRPC-2.0", IsWrapped = true)]
    public class removeChildFromConceptResponse
    {
        
        /// <summary>
        /// The reply is an array of IfdConceptInRelationship at Order 0, unlike the single-object
        /// replies of the update operations.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public IfdConceptInRelationship[] removeChildFromConceptReturn;
        
        public removeChildFromConceptResponse() {
        }
        
        public removeChildFromConceptResponse(IfdConceptInRelationship[] removeChildFromConceptReturn) {
            this.removeChildFromConceptReturn = removeChildFromConceptReturn;
        }
    }

    /// <summary>
    /// Mirrors removeChildFromConceptRequest, with a parent field in place of child at Order 1; the
    /// four-member layout and session_id last at Order 3 are the same.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName = "removeParentFromConcept", WrapperNamespace = "http://server.ifdws.buildingsmart.no", IsWrapped = true)]
    public class removeParentFromConceptRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 0)]
        public string concept_guid;
        
        /// <summary>
        /// Sent whole at Order 1, between concept_guid and rel_context_guid.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 1)]
        public IfdConceptInRelationship parent;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 2)]
        public string rel_context_guid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "", Order = 3)]
        public string session_id;
        
        public removeParentFromConceptRequest() {
        }
        
        /// <summary>
        /// Assigns concept_guid, parent, rel_context_guid and session_id in body order without
        /// checks.
        /// </summary>
        public removeParentFromConceptRequest(string concept_guid, IfdConceptInRelationship parent, string rel_context_guid, string session_id) {
            this.concept_guid = concept_guid;
            this.parent = parent;
            this.rel_context_guid = rel_context_guid;
            this.session_id = session_id;
        }
    }
}
