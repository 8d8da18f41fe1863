/*
 * A SuccessMessage whose Users property holds a PagedResult of Member items.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class SearchUsersCompletedMessage : SuccessMessage
    {
        public PagedResult<Member> Users { get; set; }
    }
}
