/*
 * Compares NotifyMessage values. EqualsByKey matches only Cluster and Id, while Equals also needs
 * the texts, the action button fields and IsShown to match, so a change of IsShown alone makes two
 * same-key notices unequal.
 */
using Dravaza.WOTAssistant.Core.DataAccess;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// Notices are numbered per cluster, so the cluster and the id make the key.
    /// </summary>
    public class NotifyMessageEqualityComparer : IEntityEqualityComparer<NotifyMessage>
    {
        public bool Equals(NotifyMessage x, NotifyMessage y)
        {
            return EqualsByKey(x, y) &&
                   x.Message == y.Message &&
                   x.Title == y.Title &&
                   x.ActionButtonTitle == y.ActionButtonTitle &&
                   x.ActionButtonUri == y.ActionButtonUri &&
                   x.IsShown == y.IsShown;
        }

        public int GetHashCode(NotifyMessage obj)
        {
            // The hash uses only the key fields, so notices equal by key always hash alike.
            return obj.Id.GetHashCode() ^ obj.Cluster.GetHashCode();
        }

        public bool EqualsByKey(NotifyMessage x, NotifyMessage y)
        {
            return x.Cluster == y.Cluster && x.Id == y.Id;
        }
    }
}
