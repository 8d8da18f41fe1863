/*
 * Saves, reads, deletes and checks files in the application's user isolated store, opening a new
 * store handle for each call. Save copies a whole stream into a file and replaces any earlier file
 * of that name. GetByName returns the file's content as an in-memory copy, so the isolated file is
 * closed before the caller reads it.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Dravaza.WOTAssistant.Core.DataAccess.Service;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    public class FileRepository : IFileStorageManager
    { 
        public void Save(Stream content, string fileName)
        {
            // A null stream is ignored, so no empty file is created.
            if (content == null)
            {
                return;
            }

            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists(fileName))
                {
                    isf.DeleteFile(fileName);
                }

                using (
                    var stream = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Create, isf))
                { 
                    // Rewinding copies the whole content even if the caller has already read or
                    // written it, so the stream must be seekable.
                    content.Position = 0;
                    content.CopyTo(stream);
                    // Flush(true) pushes buffered bytes through to storage before the stream is
                    // closed.
                    stream.Flush(true);
                }
            }
        }

        public Stream GetByName(string fileName)
        {
            // Stays null when the file does not exist, so callers get null both for a missing file
            // and for a failed read.
            Stream stream = null;
            try
            {
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isf.FileExists(fileName))
                    {
                        using (var fileStream = new IsolatedStorageFileStream(fileName, System.IO.FileMode.Open, isf))
                        {
                            stream = new MemoryStream();
                            fileStream.CopyTo(stream);
                            stream.Flush();
                            // Rewound so the caller reads from the start of the copy.
                            stream.Position = 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // On failure the partial copy is disposed and null is returned.
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }

            return stream;
        }

        /// <summary>
        /// Deleting a missing file does nothing.
        /// </summary>
        public void DeleteByName(string fileName)
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (isf.FileExists(fileName))
                {
                    isf.DeleteFile(fileName);
                }
            }
        }

        public bool Exist(string fileName)
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return isf.FileExists(fileName);
            }
        }
    }
}
