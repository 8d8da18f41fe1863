/*
 * Carries the result of opening a session: a token and a CSRF token. Success needs an ok status
 * and a Token that is not null, empty or whitespace. CsrfToken is not checked.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class OpenSessionResponse : Response
    {
        [DataMember(IsRequired = false, Name = "token")]
        public string Token { get; set; }

        [DataMember(IsRequired = false, Name = "csrf_token")]
        public string CsrfToken { get; set; }

        public override bool Success
        {
            get { return base.Success && !string.IsNullOrWhiteSpace(Token); }
        }
    }
}
