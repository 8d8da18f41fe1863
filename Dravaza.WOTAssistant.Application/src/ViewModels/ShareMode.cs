/*
 * Names the two kinds of shared content: Article or GaleryImage.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public enum ShareMode
    {
        Article,
        GaleryImage
    }
}
