/*
 * Plain description of a clan: its id, abbreviation, name, color text and emblem image address.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class Clan
    {
        public Int64 Id { get; set; }
        public string Abbreviation { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public Uri EmblemUri { get; set; }
    }
}
