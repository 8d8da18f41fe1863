// Stand-in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: a per-application
// key/value store kept in a file of the isolated storage, written through on every change.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";

        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>),
            new[] { typeof(byte[]), typeof(long), typeof(int), typeof(string), typeof(bool), typeof(DateTime) });

        private static IsolatedStorageSettings _applicationSettings;

        private readonly Dictionary<string, object> _values;

        private IsolatedStorageSettings()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists(FileName))
                {
                    using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, isf))
                    {
                        _values = (Dictionary<string, object>)Serializer.ReadObject(stream);
                    }
                }
            }

            _values = _values ?? new Dictionary<string, object>();
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (Serializer)
                {
                    return _applicationSettings ?? (_applicationSettings = new IsolatedStorageSettings());
                }
            }
        }

        public object this[string key]
        {
            get
            {
                lock (_values)
                {
                    return _values[key];
                }
            }
            set
            {
                lock (_values)
                {
                    _values[key] = value;
                    Save();
                }
            }
        }

        public bool Contains(string key)
        {
            lock (_values)
            {
                return _values.ContainsKey(key);
            }
        }

        public bool Remove(string key)
        {
            lock (_values)
            {
                bool removed = _values.Remove(key);
                Save();
                return removed;
            }
        }

        public void Save()
        {
            lock (_values)
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, isf))
                {
                    Serializer.WriteObject(stream, _values);
                }
            }
        }
    }
}
