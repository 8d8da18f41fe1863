/*
 * Lists the data server clusters, with Undefined as the default value.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public enum DataServerClusterType
    {
    	Undefined,
		Ru,
		Us,
		Eu
    }
}
