/*
 * Returns "WotaShot_" followed by a new GUID's 32 hex digits without hyphens, unique per call.
 */
using System;

namespace Dravaza.WOTAssistant.Application.Helpers
{
    public class WotaScreenShotFileNameBuilder
    {
        public string Build()
        {
            return string.Format("WotaShot_{0}", Guid.NewGuid().ToString().Replace("-", String.Empty));
        }
    }
}
