/*
 * Compares Credentials in two ways. EqualsByKey matches only UserName and Domain, while Equals
 * also needs the same Password and ShouldRemember, so two credentials can share a key yet differ
 * under Equals. A null argument throws, since nothing is checked for null.
 */
using Dravaza.WOTAssistant.Core.DataAccess;
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// Credentials are keyed by the user name and the cluster.
    /// </summary>
    public class CredentialsEqualityComparer : IEntityEqualityComparer<Credentials>
    {
        public bool Equals(Credentials x, Credentials y)
        {
            return EqualsByKey(x, y) && x.Password == y.Password && x.ShouldRemember == y.ShouldRemember;
        }

        public int GetHashCode(Credentials obj)
        {
            // Only key fields feed the hash, so equal values always share a hash; a null UserName
            // hashes like an empty one.
            return (obj.UserName ?? string.Empty).GetHashCode() ^ obj.Domain.GetHashCode();
        }

        public bool EqualsByKey(Credentials x, Credentials y)
        {
            return x.UserName == y.UserName && x.Domain == y.Domain;
        }
    }
}
