using System;

namespace Dravaza.WOTAssistant.Core.Messaging
{
    public class OperationMessage<T> where T : class
    {
        #region Constructors and Destructors

        /// <summary>
        /// Define operation message
        /// </summary>
        /// <param name="data">Data that are result from operation</param>
        /// <param name="exception">Exception that is result from operation</param>
        public OperationMessage(T data, Exception exception = null)
        {
            Data = data;
            Error = exception;
        }

        /// <summary>
        /// Define operation message with exception
        /// </summary>
        /// <param name="exception">Result exception from operation</param>
        public OperationMessage(Exception exception)
        {
            // Data keeps its default of null.
            Error = exception;
        }

        #endregion

        #region Public Properties

        public T Data { get; protected set; }

        public bool IsValid
        {
            // True when the operation produced either data or an error; false only when both are
            // null.
            get { return Data != null || Error != null; }
        }

        public bool Success
        {
            // Depends only on the error, so a result without data and without error still counts
            // as success.
            get { return Error == null; }
        }

        public Exception Error { get; protected set; }

        #endregion
    }
}
