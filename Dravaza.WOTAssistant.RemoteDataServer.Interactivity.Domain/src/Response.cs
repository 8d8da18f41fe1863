using System;
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    /// <summary>
    /// Base of every reply. Success checks only Status here, and subclasses narrow it further by
    /// also requiring their payload.
    /// </summary>
    [DataContract]
    public abstract class Response
    {
        /// <summary>
        /// Status starts empty rather than null, so Success is false until the server supplies
        /// "ok".
        /// </summary>
        protected Response()
        {
            Status = String.Empty;
            Error = null;
        }

        [DataMember(IsRequired = true, Name = "status")]
        public string Status { get; set; }

        [DataMember(IsRequired = false, Name = "reason")]
        public string Error { get; set; }

        /// <summary>
        /// Indicates successful response from the server. This methods allows
        /// the clients to verify whether the response they received is
        /// a success one
        /// </summary>
        public virtual bool Success
        {
            // The comparison ignores case, so "OK" and "ok" both count as success.
            get { return (String.Equals("ok", Status, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
