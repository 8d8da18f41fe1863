// Stand-in for the phone's two-argument System.Security.Cryptography.ProtectedData: AES with a key
// made once for this user and kept in the isolated storage, as the phone keeps its own per user.
using System.IO;
using System.IO.IsolatedStorage;

namespace System.Security.Cryptography
{
    public static class ProtectedData
    {
        private const string KeyFileName = "__ProtectedData.key";

        public static byte[] Protect(byte[] userData, byte[] optionalEntropy)
        {
            using (Aes aes = CreateAes(optionalEntropy))
            {
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(userData, aes.IV);
                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return result;
            }
        }

        public static byte[] Unprotect(byte[] encryptedData, byte[] optionalEntropy)
        {
            using (Aes aes = CreateAes(optionalEntropy))
            {
                int ivLength = aes.BlockSize / 8;
                // A null encryptedData throws NullReferenceException here, and data shorter than
                // one block throws ArgumentOutOfRangeException. The phone's ProtectedData throws
                // ArgumentNullException and CryptographicException for these.
                return aes.DecryptCbc(new ReadOnlySpan<byte>(encryptedData, ivLength, encryptedData.Length - ivLength),
                    new ReadOnlySpan<byte>(encryptedData, 0, ivLength));
            }
        }

        private static Aes CreateAes(byte[] optionalEntropy)
        {
            byte[] key = UserKey();
            if (optionalEntropy != null)
            {
                key = SHA256.HashData(Combine(key, optionalEntropy));
            }

            Aes aes = Aes.Create();
            aes.Key = key;
            return aes;
        }

        private static byte[] UserKey()
        {
            lock (KeyFileName)
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!isf.FileExists(KeyFileName))
                    {
                        using (var stream = new IsolatedStorageFileStream(KeyFileName, FileMode.Create, isf))
                        {
                            stream.Write(RandomNumberGenerator.GetBytes(32), 0, 32);
                        }
                    }

                    using (var stream = new IsolatedStorageFileStream(KeyFileName, FileMode.Open, isf))
                    {
                        var key = new byte[32];
                        stream.ReadExactly(key, 0, key.Length);
                        return key;
                    }
                }
            }
        }

        private static byte[] Combine(byte[] first, byte[] second)
        {
            var result = new byte[first.Length + second.Length];
            first.CopyTo(result, 0);
            second.CopyTo(result, first.Length);
            return result;
        }
    }
}
