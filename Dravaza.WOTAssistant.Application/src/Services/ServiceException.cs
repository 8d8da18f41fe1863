/*
 * An exception that carries a ServiceErrorType. Message returns that type's enum name rather than
 * a text passed to a constructor.
 */
using System;

namespace Dravaza.WOTAssistant.Application.Services
{
    public class ServiceException : Exception
    {
        public ServiceErrorType ErrorType { get; private set; }

        /// <summary>
        /// With no arguments, the error type defaults to ServiceErrorType.Unexpected.
        /// </summary>
        public ServiceException()
            : this(ServiceErrorType.Unexpected)
        {

        }

        public ServiceException(ServiceErrorType errorType)
        {
            ErrorType = errorType;
        }

        public ServiceException(Exception exception)
            : this(ServiceErrorType.Unexpected, exception)
        {

        }

        public ServiceException(ServiceErrorType errorType, Exception exception)
            : base(string.Empty, exception)
        {
            ErrorType = errorType;
        }

        public override string Message
        {
            get
            {
                // Returns the name of the ErrorType value. Enum.GetName gives null when the value
                // is not a defined member.
                return Enum.GetName(typeof(ServiceErrorType), ErrorType);
            }
        }


    }
}
