/*
 * Names a domain object and the error met for it. For description A and error B, ToString gives
 * "A": "B".
 */
namespace Infrastructure.Integration.Commands
{
    public class CommandRequestFailure : ICommandRequestFailure {
        public string DomainObjectDescription { get; set; }
        public string ErrorDescription { get; set; }
        
        public override string ToString() {
            return string.Format("\"{0}\": \"{1}\".", DomainObjectDescription, ErrorDescription);
        }
    }
}
