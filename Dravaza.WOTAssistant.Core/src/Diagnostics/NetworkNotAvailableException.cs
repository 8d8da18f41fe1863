/*
 * An Exception type with only a parameterless constructor, so no message or inner exception can be
 * given.
 */
using System;

namespace Dravaza.WOTAssistant.Core.Diagnostics
{
    public class NetworkNotAvailableException : Exception
    {
    }
}
