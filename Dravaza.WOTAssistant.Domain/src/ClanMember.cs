/*
 * Records when an account joined its clan and its position there.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class ClanMember
    {
        public DateTime MemberSince { get; set; }
        public string Position { get; set; }
    }
}
