/*
 * Describes a view model over a Member with account, nickname and clan details plus clan and
 * emblem flags. The extra Update overloads take Clan and ClanMember models.
 */
using System;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface IMemberViewModel : IScreenViewModel<Member>
    {
        Int64 AccountId { get; }
        DateTime CreatedOn { get; }
        String NickName { get; }

        String ClanName { get; }
        String ClanColor { get; }
        String ClanAbbreviation { get; }
        Uri ClanEmblemUri { get; }
        
        bool HasClanEmblem { get; }
        bool HasClanInfo { get; }
        Boolean IsClanMember { get; }
        Boolean IsNotClanMember { get; }

        void Update(Clan model);
        void Update(ClanMember model);
    }
}
