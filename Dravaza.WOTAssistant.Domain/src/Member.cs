/*
 * Plain settable implementation of IMember with no logic; UserPublicInfo derives from it to add
 * statistics to the member identity.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class Member : IMember
    {
        #region Implementation of IMember

        public long AccountId { get; set; }
        public string NickName { get; set; }
        public DateTime CreatedOn { get; set; }
        public ClanMember ClanMember { get; set; }
        public Clan Clan { get; set; }

        #endregion
    }
}
