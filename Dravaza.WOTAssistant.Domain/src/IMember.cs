/*
 * Identity of an account: id, nickname and creation time, plus its clan and its membership in it.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public interface IMember
    {
        long AccountId { get; set; }
        string NickName { get; set; }
        DateTime CreatedOn { get; set; }
        ClanMember ClanMember { get; set; }
        Clan Clan { get; set; }
    }
}
