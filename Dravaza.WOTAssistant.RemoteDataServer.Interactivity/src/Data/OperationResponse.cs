/*
 * Holds an operation's outcome: a new response starts as Ok with NoError, Success also accepts
 * Cancelled when no error is set, and the generic form adds a Data payload.
 */
namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class OperationResponse
	{
		public OperationResponse()
		{
			Status = StatusType.Ok;
			Error = ErrorType.NoError;
		}

		public StatusType Status { get; set; }

		public ErrorType Error { get; set; }

		public virtual bool Success
		{
			get { return ((Status == StatusType.Ok || Status == StatusType.Cancelled) && Error == ErrorType.NoError); }
		}
	}

	public class OperationResponse<T> : OperationResponse where T : class
	{
		public T Data { get; set; }
	}
}
