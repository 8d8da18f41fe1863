/*
 * Carries a service failure to event handlers: the base form requires a non-null ServiceException,
 * and the generic form adds a settable Data value of any type.
 */
using System;

namespace Dravaza.WOTAssistant.Application.Services
{
    public class ServiceErrorEventArgs : EventArgs
    {
        #region Ctor

        public ServiceErrorEventArgs(ServiceException exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            Error = exception;
        }
        #endregion

        #region Public Properties

        public ServiceException Error { get; private set; }

        #endregion
    }

    public class ServiceErrorEventArgs<T> : ServiceErrorEventArgs
    {
        #region Ctor
        
        public ServiceErrorEventArgs(ServiceException exception)
            : base(exception)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Unlike Error, this is not set by the constructor and stays at its default until
        /// assigned.
        /// </summary>
        public T Data { get; set; }

        #endregion
    }
}
