/*
 * Exception for data-server interactivity failures such as configuration building; the constructor
 * that takes only an inner exception uses an empty message.
 */
using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	public class DataServerInteractivityException : Exception
	{
		public DataServerInteractivityException()
		{
		}

		public DataServerInteractivityException(string message)
			: base(message)
		{
		}

		public DataServerInteractivityException(Exception exception)
			: base(string.Empty, exception)
		{
		}

		public DataServerInteractivityException(string message, Exception exception)
			: base(message, exception)
		{
		}
	}
}
