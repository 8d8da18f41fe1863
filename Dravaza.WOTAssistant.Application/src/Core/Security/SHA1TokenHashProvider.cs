namespace Dravaza.WOTAssistant.Core.Security
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Dravaza.WOTAssistant.Application.Infrastructure;

    /// <summary>
    /// The data server expects the session token as the lower-case hex SHA-1 of its UTF-8 bytes.
    /// </summary>
    public class SHA1TokenHashProvider : ITokenHashProvider
    {
        public string CreateTokenHash(string token)
        {
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(token));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
