/*
 * One notification for the user: its text and title, an action button label and address, whether
 * it was shown, and its cluster.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class NotifyMessage
    {
        public Int64 Id { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
        public string ActionButtonTitle { get; set; }
        public string ActionButtonUri { get; set; }
        public bool IsShown { get; set; }
        public DataServerClusterType Cluster { get; set; }
    }
}
