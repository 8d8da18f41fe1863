/*
 * Loads the repository's stored list from the application's isolated storage. The file FileName is
 * read as a JSON List<T> through DataContractJsonSerializer, and its items are appended to _set.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    public partial class IsolatedStorageRepository<T>
    {
        /// <summary>
        /// Fills the set with the list that Store wrote; a missing file leaves it empty.
        /// </summary>
        private void Initialize()
        {
            // The existence test and the read both happen under _syncObject, so code holding the
            // same lock cannot interleave with them.
            lock (_syncObject)
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!isf.FileExists(FileName))
                    {
                        return;
                    }

                    using (var stream = new IsolatedStorageFileStream(FileName, System.IO.FileMode.Open, isf))
                    {
                        var serializer = new DataContractJsonSerializer(typeof(List<T>));
                        // AddRange appends, so items already in _set stay, and each call adds the
                        // file's items again.
                        _set.AddRange((List<T>)serializer.ReadObject(stream));
                    }
                }
            }
        }
    }
}
