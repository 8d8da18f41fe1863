/*
 * Failure message carrying the causing exception, which the UI handler searches for known errors.
 */
using System;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public abstract class ApplicationServiceFailureMessage : FailureMessage
    {
        public Exception Error { get; set; }
    }
}
