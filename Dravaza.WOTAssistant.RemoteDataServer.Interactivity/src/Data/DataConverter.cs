/*
 * Turns error text sent back by the server into ErrorType values, using one case-insensitive
 * comparison helper that a chain of phrase checks calls in turn.
 */
using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	static class DataConverter
	{
		/// <summary>
		/// Compares using the invariant culture, so the result does not depend on the device's
		/// current culture.
		/// </summary>
		private static bool AreEqualIgnoreCase(this string first, string second)
		{
			// A null first argument compares as unequal to any of the non-null phrases below, so
			// null falls through every check.
			return string.Compare(first, second, StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		/// <summary>
		/// Compares the server's error text against the known phrases, ignoring case. A null or
		/// empty message maps to NoError. Any other text that matches no phrase maps to Unexpected.
		/// </summary>
		public static ErrorType ToErrorType(this string message)
		{
			if (AreEqualIgnoreCase(message, "unknown error"))
			{
				return ErrorType.UnknownError;
			}
			else if (AreEqualIgnoreCase(message, "internal error"))
			{
				return ErrorType.InternalError;
			}
			else if (AreEqualIgnoreCase(message, "wot server interaction error"))
			{
				return ErrorType.WoTInteractionError;
			}
			else if (AreEqualIgnoreCase(message, "invalid request"))
			{
				return ErrorType.InvalidRequest;
			}
			else if (AreEqualIgnoreCase(message, "invalid server"))
			{
				return ErrorType.InvalidServer;
			}
			else if (AreEqualIgnoreCase(message, "invalid application"))
			{
				return ErrorType.InvalidApplication;
			}
			else if (AreEqualIgnoreCase(message, "invalid device platform"))
			{
				return ErrorType.InvalidDevicePlatform;
			}
			else if (AreEqualIgnoreCase(message, "permission denied"))
			{
				return ErrorType.PermissionDenied;
			}
			else if (AreEqualIgnoreCase(message, "login error"))
			{
				return ErrorType.LoginError;
			}
			else if (AreEqualIgnoreCase(message, "user not found"))
			{
				return ErrorType.UserNotFound;
			}
			else if (AreEqualIgnoreCase(message, "user profile closed"))
			{
				return ErrorType.UserProfileClosed;
			}
			else if (AreEqualIgnoreCase(message, "to many retries"))
			{
				return ErrorType.ToManyRetries;
			}
			else if (!string.IsNullOrEmpty(message))
			{
				return ErrorType.Unexpected;
			}
			return ErrorType.NoError;
		}
	}
}
