/*
 * Checks how the server's reason text maps to ErrorType: known reasons match without regard to
 * case, an unknown one gives Unexpected, and empty or null gives NoError. ToErrorType is called as
 * an extension method, so it also runs on a null string.
 */
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Xunit;

namespace WOTAssistant.Tests.Libraries
{
    public class ErrorTypeTests
    {
        [Theory]
        [InlineData("login error", ErrorType.LoginError)]
        [InlineData("User Not Found", ErrorType.UserNotFound)]
        [InlineData("wot server interaction error", ErrorType.WoTInteractionError)]
        [InlineData("to many retries", ErrorType.ToManyRetries)]
        [InlineData("something else", ErrorType.Unexpected)]
        [InlineData("", ErrorType.NoError)]
        [InlineData(null, ErrorType.NoError)]
        public void ServerReasonMapsToItsErrorType(string reason, ErrorType expected)
        {
            Assert.Equal(expected, reason.ToErrorType());
        }
    }
}
