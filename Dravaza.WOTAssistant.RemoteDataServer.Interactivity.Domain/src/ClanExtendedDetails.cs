/*
 * This empty contract accepts a "clan_ext" object and keeps none of its contents.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ClanExtendedDetails
    {
    }
}
