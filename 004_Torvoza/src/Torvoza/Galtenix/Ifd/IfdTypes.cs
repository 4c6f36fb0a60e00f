namespace Torvoza.Galtenix.Ifd {
    
    // The IFD web service's data types, with the members this project reads (060's IFD windows and 061's
    // IFDWebServiceWrapper); the types the other operations name carry none.
    
    public class IfdConcept {
        
        public string guid;
        
        public IfdName[] fullNames;
        
        public IfdDescription[] definitions;
    }
    
    // Not an IfdConcept: 060's IFDLevelItem holds either and reads their members by name.
    public class IfdConceptInRelationship {
        
        public string guid;
        
        public IfdName[] fullNames;
        
        public IfdDescription[] definitions;
    }
    
    public enum IfdConceptTypeEnum {
        
        SUBJECT,
    }
    
    public class IfdContext {
    }
    
    public class IfdDescription {
        
        public string description;
    }
    
    public class IfdLanguage {
        
        public string languageCode;
        
        public string nameInSelf;
    }
    
    public class IfdMeasure {
    }
    
    public class IfdMeasureInRelationship {
    }
    
    public class IfdName {
        
        public string name;
    }
    
    public enum IfdNameTypeEnum {
    }
    
    public class IfdOrganization {
    }
    
    public enum IfdRelationshipTypeEnum {
    }
    
    public class IfdUser {
    }
    
    public class IfdValue {
    }
}
