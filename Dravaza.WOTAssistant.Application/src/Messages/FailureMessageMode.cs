/*
 * Picks between two ways a failure message is raised: Normal or Silent.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public enum FailureMessageMode
    {
        Normal,
        Silent
    }
}
