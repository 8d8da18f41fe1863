using System;
using System.ComponentModel;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
	/// <summary>
	/// Represents the event arguments when a public operation has completed
	/// </summary>
	public class AsyncOperationCompletedEventArgs<TArgs, TResult> : AsyncCompletedEventArgs
		where TArgs : Interactivity.Data.OperationRequest
		where TResult : Interactivity.Data.OperationResponse
	{
		/// <summary>
		/// Initializes a new instance of the AsyncOperationCompletedEventArgs class.
		/// </summary>
		/// <param name="error">Any error that occurred during the async operation</param>
		/// <param name="cancelled">Whether the operation was cancelled before completion</param>
		/// <param name="userState">The user state object of the async operation</param>
		public AsyncOperationCompletedEventArgs(Exception error, bool cancelled, Object userState)
			: base(error, cancelled, userState)
		{
		}

		/// <summary>
		/// Carries the request that started the operation and the response it produced, so a
		/// handler can match results to inputs. The shorter constructor leaves both of them null.
		/// </summary>
		public AsyncOperationCompletedEventArgs(Exception error, bool cancelled, Object userState, TArgs request, TResult response)
			: base(error,  cancelled, userState)
		{
			Request = request;
			Response = response;
		}

		/// <summary>
		/// Operation input parameter of the async operation
		/// </summary>
		public TArgs Request { get; internal set; }

		/// <summary>
		/// Operation result of the async operation
		/// </summary>
		public TResult Response { get; internal set; }
	}
}
