/*
 * Checks the isolated storage repository and the encrypted key-value store. The repository writes
 * its items out when it is disposed, so each using block reads what the block before it saved. The
 * comparer decides which saved items replace each other and which items a removal matches.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Dravaza.WOTAssistant.Core.DataAccess;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Xunit;

namespace WOTAssistant.Tests.Libraries
{
    public class DataAccessTests
    {
        [DataContract]
        public class StoredNote
        {
            [DataMember]
            public int Id { get; set; }

            [DataMember]
            public string Text { get; set; }
        }

        public class StoredNoteComparer : IEntityEqualityComparer<StoredNote>
        {
            public bool Equals(StoredNote x, StoredNote y)
            {
                return x.Id == y.Id && x.Text == y.Text;
            }

            public int GetHashCode(StoredNote obj)
            {
                // The hash uses Id alone, so items equal in full and items equal only by key both
                // fall in the same bucket.
                return obj.Id;
            }

            /// <summary>
            /// Matching on Id alone means that saving an item whose Id is already stored replaces
            /// it: saving Id 1 "uno" after "one" leaves "two" and "uno".
            /// </summary>
            public bool EqualsByKey(StoredNote x, StoredNote y)
            {
                return x.Id == y.Id;
            }
        }

        [Fact]
        public void RepositorySavedOnDisposeIsReadBackByANewInstanceAndRemovesABatchOfEqualCopies()
        {
            var factory = new IsolatedStorageRepositoryFactory(null);
            using (var repository = factory.CreateRepository<StoredNote, StoredNoteComparer>())
            {
                // Clears what an earlier run left in storage.
                repository.RemoveAll();
                repository.Save(new StoredNote { Id = 1, Text = "one" });
                repository.Save(new StoredNote { Id = 2, Text = "two" });
                repository.Save(new StoredNote { Id = 1, Text = "uno" });
            }

            using (var repository = factory.CreateRepository<StoredNote, StoredNoteComparer>())
            {
                Assert.Equal(new[] { "two", "uno" }, repository.OrderBy(n => n.Text).Select(n => n.Text));
                // An item equal in both fields to the stored Id 2 removes it, and after disposal
                // only "uno" remains.
                repository.Remove(new[] { new StoredNote { Id = 2, Text = "two" } });
            }

            using (var repository = factory.CreateRepository<StoredNote, StoredNoteComparer>())
            {
                Assert.Equal(new[] { "uno" }, repository.Select(n => n.Text));
            }
        }

        [Fact]
        public void EncryptedRepositoryReturnsWhatWasSavedAndEmptyOnceDeleted()
        {
            var repository = new EncryptedRepository();
            // A fresh key per run keeps this entry apart from anything already stored, and the
            // value holds a non-ASCII letter to check that it comes back unchanged.
            string key = "test-" + Guid.NewGuid();

            repository.Save(key, "pässword");
            Assert.Equal("pässword", repository.Get(key));

            repository.Delete(key);
            // A deleted key reads back as an empty string, not null.
            Assert.Equal(string.Empty, repository.Get(key));
        }
    }
}
