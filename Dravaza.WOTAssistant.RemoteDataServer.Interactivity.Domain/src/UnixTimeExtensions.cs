using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    public static class UnixTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Turns the seconds since 1970-01-01 UTC that the server sends into the phone's local time.
        /// </summary>
        public static DateTime JsonUnixTicksToDateTime(this double value)
        {
            return UnixEpoch.AddSeconds(value).ToLocalTime();
        }
    }
}
