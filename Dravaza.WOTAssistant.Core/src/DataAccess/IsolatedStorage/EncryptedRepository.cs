/*
 * Stores string settings in the application's isolated storage settings, encrypting each value's
 * UTF-8 bytes with ProtectedData on save and decrypting them on read.
 */
using System;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using Dravaza.WOTAssistant.Core.DataAccess.Service;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    public class EncryptedRepository : ISettingsService
    {
        public void Save(string key, string value)
        {
            // No entropy is passed, so the Unprotect call in Get must also pass null to decrypt
            // it.
            byte[] encrypt = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null);
            IsolatedStorageSettings.ApplicationSettings[key] = encrypt;
        }

        public string Get(string key)
        {
            // A missing key yields String.Empty, so callers cannot tell a missing key from a
            // stored empty value.
            var result = String.Empty;
            if (IsolatedStorageSettings.ApplicationSettings.Contains(key))
            {
                var encrypted = IsolatedStorageSettings.ApplicationSettings[key] as byte[];
                var decrypted = ProtectedData.Unprotect(encrypted, null);
                result = Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
            }

            return result;

        }

        public void Delete(string key)
        {
            // The Contains check means deleting an absent key does nothing.
            if (!IsolatedStorageSettings.ApplicationSettings.Contains(key))
            {
                return;
            }

            IsolatedStorageSettings.ApplicationSettings.Remove(key);
        }
    }
}
