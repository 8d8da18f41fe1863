/*
 * Turns a token string into a hash string; the hashing scheme is left to implementers.
 */
namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    public interface ITokenHashProvider
    {
        string CreateTokenHash(string token);
    }
}
