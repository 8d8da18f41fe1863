/*
 * Defines an exception type whose four constructors pass an optional message and inner exception
 * to Exception.
 */
using System;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
	public class ApplicationConfigurationException : Exception
	{
		public ApplicationConfigurationException()
		{
		}

		public ApplicationConfigurationException(string message) : base(message)
		{
		}

		/// <summary>
		/// Wraps only an inner exception, passing an empty string as message.
		/// </summary>
		public ApplicationConfigurationException(Exception exception) : base(string.Empty, exception)
		{
		}

		public ApplicationConfigurationException(string message, Exception exception) : base(message, exception)
		{
		}
	}
}
