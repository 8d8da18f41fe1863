// Stand-in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: a per-application
// key/value store kept in a file of the isolated storage, read on every call and written through on
// every change, so it is always what the storage holds.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Only the value types listed for Serializer can be stored here. A value of another type makes
    /// WriteObject throw, whereas the phone's settings can store any serializable type.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";

        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>),
            new[] { typeof(byte[]), typeof(long), typeof(int), typeof(string), typeof(bool), typeof(DateTime) });

        private IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings { get; } = new IsolatedStorageSettings();

        public object this[string key]
        {
            get
            {
                return Change(values => values[key], false);
            }
            set
            {
                Change(values => values[key] = value, true);
            }
        }

        public bool Contains(string key)
        {
            return Change(values => values.ContainsKey(key), false);
        }

        public bool Remove(string key)
        {
            return Change(values => values.Remove(key), true);
        }

        private T Change<T>(Func<Dictionary<string, object>, T> change, bool save)
        {
            lock (Serializer)
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    var values = new Dictionary<string, object>();
                    if (isf.FileExists(FileName))
                    {
                        using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, isf))
                        {
                            values = (Dictionary<string, object>)Serializer.ReadObject(stream);
                        }
                    }

                    T result = change(values);
                    if (save)
                    {
                        using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, isf))
                        {
                            Serializer.WriteObject(stream, values);
                        }
                    }

                    return result;
                }
            }
        }
    }
}
