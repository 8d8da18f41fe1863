/*
 * Keeps entities of type T in an in-memory list and exposes it as a queryable, enumerable
 * collection. The whole list is written as JSON to an isolated storage file named after T's full
 * type name. The write happens only in Dispose, and only if a save or removal has marked the list
 * changed, so nothing changed after disposal is written. The injected comparer decides full
 * equality, where an unchanged entity is skipped, and key equality, where an entity with the same
 * key is replaced.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using Tequila.Phone.Infrastructure.Logging;

namespace Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage
{
    public partial class IsolatedStorageRepository<T> : IIsolatedStorageRepository<T>
        where T : class
    {
        #region Constructors and Destructors

        public IsolatedStorageRepository(ILoggerFactory loggerFactory, IEntityEqualityComparer<T> equalityComparer)
        {
            if (equalityComparer == null)
            {
                throw new ArgumentNullException("equalityComparer");
            }

            // A null logger factory falls back to DefaultLoggerFactory; only the comparer is
            // required.
            ILoggerFactory factory = loggerFactory ?? new DefaultLoggerFactory();
            _log = factory.Get(typeof(IsolatedStorageRepository<T>));
            _equalityComparer = equalityComparer;
            // Initialize, in IsolatedStorageRepository.Initialize.cs, fills the set from the file
            // before use.
            Initialize();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Example: with {Id 1, Name A} stored, saving an equal {Id 1, Name A} returns without
        /// marking changes, while saving {Id 1, Name B} removes the old entry and appends the new
        /// one at the end of the list.
        /// </summary>
        public void Save(T entity)
        {
            if (_set.Contains(entity, _equalityComparer))
            {
                return;
            }

            // Only the first key match is removed, which leaves at most one entity per key as long
            // as every add goes through Save or SaveRange.
            T entityForRemove = _set.Where(e => _equalityComparer.EqualsByKey(entity, e)).FirstOrDefault();
            if (entityForRemove != null)
            {
                _set.Remove(entityForRemove);
            }

            _set.Add(entity);
            _haveChanges = true;
        }

        public void SaveRange(IEnumerable<T> entities)
        {
            List<T> ents = entities.ToList();
            // Of entities sharing a key within the batch only the last is kept, as with one Save each.
            ents = ents.Where((ent, i) => !ents.Skip(i + 1).Any(e => _equalityComparer.EqualsByKey(ent, e))).ToList();
            ents.ForEach(ent => _set.Contains(ent, _equalityComparer));
            // Each batch entity displaces the stored entity with its key; unlike Save, unchanged
            // entities are still replaced and the list is always marked changed.
            ents.ForEach(ent =>
                             {
                                 T entityForRemove = _set.Where(e => _equalityComparer.EqualsByKey(ent, e))
                                     .FirstOrDefault();
                                 if (entityForRemove != null)
                                 {
                                     _set.Remove(entityForRemove);
                                 }
                             });

            // Batch entities are appended in their order after deduplication.
            _set.AddRange(ents);
            _haveChanges = true;
        }

        public void Remove(IEnumerable<T> entities)
        {
            foreach (T entity in entities)
            {
                // Each is removed as Remove(T) does it: matched by the comparer, and the set is
                // marked changed even when nothing matched.
                Remove(entity);
            }
        }

        public void Remove(T entity)
        {
            // Matching uses the comparer's full Equals, not EqualsByKey, so an entity with the
            // same key but other differing fields is not removed unless the comparer's Equals
            // treats the two as equal.
            T entityForRemove = _set.Where(e => _equalityComparer.Equals(e, entity)).FirstOrDefault();
            if (entityForRemove != null)
            {
                _set.Remove(entityForRemove);
            }
            
            _haveChanges = true;
        }

        public void RemoveAll()
        {
            _set.Clear();
            _haveChanges = true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Query members delegate to a new AsQueryable wrapper over the live list, so LINQ queries
        /// run in memory against its current contents.
        /// </summary>
        public Expression Expression
        {
            get { return SetAsQueryable.Expression; }
        }

        public Type ElementType
        {
            get { return SetAsQueryable.ElementType; }
        }

        public IQueryProvider Provider
        {
            get { return SetAsQueryable.Provider; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        private IQueryable<T> SetAsQueryable
        {
            get { return _set.AsQueryable(); }
        }

        private static string FileName
        {
            // The file name depends only on T, so every repository of the same entity type reads
            // and writes the same file.
            get { return string.Format("{0}.data.json", typeof(T).FullName); }
        }

        /// <summary>
        /// FileMode.Create overwrites the whole file with the current list. The lock serialises
        /// writes within this instance only.
        /// </summary>
        private void Store()
        {
            if (_haveChanges)
            {
                lock (_syncObject)
                {
                    using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (
                            var stream = new IsolatedStorageFileStream(FileName, System.IO.FileMode.Create, isf))
                        {
                            var serializer = new DataContractJsonSerializer(typeof(List<T>));
                            serializer.WriteObject(stream, _set);
                        }    
                    }
                }
            }
        }

        /// <summary>
        /// Dispose(false) only sets the flags, and a second Dispose(true) skips Store. Storage
        /// failures are logged, not thrown, and the finally block clears the change flag even after
        /// a failed write, so that write is not retried.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                if (!disposing)
                {
                    return;
                }

                if (_disposed)
                {
                    return;
                }

                Store();
            }
            catch (Exception ex)
            {
                _log.Write(Level.Error, ex);
            }
            finally
            {
                _haveChanges = false;
                _disposed = true;
            }
        }
        #endregion

        #region Fields

        private readonly ILogger _log;

        private readonly IEntityEqualityComparer<T> _equalityComparer;

        private bool _disposed;

        /// <summary>
        /// Set by each mutating method and cleared only in Dispose.
        /// </summary>
        private bool _haveChanges;

        /// <summary>
        /// Holds the entities. Mutations do not take the lock, which guards only Store.
        /// </summary>
        private readonly List<T> _set = new List<T>();

        private readonly object _syncObject = new object();
        #endregion
    }
}
