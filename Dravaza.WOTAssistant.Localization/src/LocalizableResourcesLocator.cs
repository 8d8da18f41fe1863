using System;
using System.Resources;
using System.Text;

namespace Dravaza.WOTAssistant.Localization
{
    /// <summary>
    /// Provides access to all the localizable resources
    /// </summary>
    public static class LocalizableResourcesLocator
    {
        /// <summary>
        /// Creates a new <see cref="ApplicationResources"/> object
        /// </summary>
        /// <returns>The <see cref="ApplicationResources"/> object</returns>
        public static ApplicationResources CreateApplicationResources()
        {
            return new ApplicationResources();
        }

        /// <summary>
        /// Creates a new <see cref="ApplicationBarResources"/> object
        /// </summary>
        /// <returns>The <see cref="ApplicationBarResources"/> object</returns>
        public static ApplicationBarResources CreateApplicationBarResources()
        {
            return new ApplicationBarResources();
        }

        /// <summary>
        /// Gets a string for a specific application bar item as specified by a key
        /// </summary>
        /// <param name="key">The key to look up</param>
        /// <param name="normalize">Indicates whether the string should be normalized to lower-case</param>
        /// <returns>The string</returns>
        public static string GetApplicationBarItemString(string key, bool normalize = false)
        {
            string str;
            bool result = TryGetString(ApplicationBarResources.ResourceManager, key, out str);

            // A failed lookup and an empty or missing text both yield null, so callers cannot tell
            // them apart.
            if (result && !string.IsNullOrEmpty(str))
            {
                if (normalize)
                {
                    // Lower-casing follows the culture set on the resources, so rules of the
                    // current language apply; without one set, invariant rules are used.
                    if (ApplicationBarResources.Culture != null)
                    {
                        return(str.ToLower(ApplicationBarResources.Culture));
                    }
                    else
                    {
                        return(str.ToLowerInvariant());
                    }

                }

                return str;
            }

            return null;
        }

        /// <summary>
        /// Gets a string for a specific localizable resource as specified by a key
        /// </summary>
        /// <param name="resourceManager">The <see cref="ResourceManager"/> corresponding to the resource type</param>
        /// <param name="key">The key to look up</param>
        /// <param name="str">If resource look-up is successful, holds the string that was looked up</param>
        /// <returns>True if look-up succeeded, false if not</returns>
        private static bool TryGetString(ResourceManager resourceManager, string key, out string str)
        {
            // The out value is cleared first so it is null on every failure path.
            str = null;

            if (resourceManager == null)
            {
                return false;
            }

            try
            {
                // GetString returns null when the key has no entry, yet this still counts as
                // success; the caller's empty check covers that case.
                str = resourceManager.GetString(key);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
