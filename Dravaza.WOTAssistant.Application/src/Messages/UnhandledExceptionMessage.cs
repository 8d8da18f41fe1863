using System;

namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Carries an exception nothing else caught; a handler that reports it sets Handled.
    /// </summary>
    public class UnhandledExceptionMessage : ApplicationServiceFailureMessage
    {
        public UnhandledExceptionMessage(Exception exception)
        {
            Error = exception;
        }

        public bool Handled { get; set; }
    }
}
