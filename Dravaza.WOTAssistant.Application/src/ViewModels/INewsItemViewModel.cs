/*
 * Describes a news item for display: title, link, description, publication date and its display
 * text, XAML content, and a settable read flag.
 */
using System;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface INewsItemViewModel
    {
        String Title { get; }
        String Link { get; }
        String Description { get; }
        String MessageForFullContent { get; }
        DateTime PublicationDate { get; }
        String DisplayPublicationDate { get; }

        DateTime Guid { get; }
        Boolean IsRead { get; set; }
        String Xaml { get; }
    }
}
