// Stand-in for Realm: an open view of the store at a configuration's path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Realms {
    /// <summary>
    /// Every instance opened on one path works on the same objects, so nested opens see each
    /// other's writes. Disposing an instance leaves the store open for the others.
    /// </summary>
    public sealed class Realm : IDisposable {
        readonly Store store;

        public RealmConfiguration Config { get; }

        Realm(RealmConfiguration config) {
            Config = config;
            store = Store.Open(config);
        }

        public static Realm GetInstance(RealmConfiguration config) => new Realm(config);

        /// <summary>All objects of a class, queryable with LINQ. Each enumeration reads the store afresh.</summary>
        public IQueryable<T> All<T>() where T : RealmObject => new StoreSet<T>(store).AsQueryable();

        public T Find<T>(long? primaryKey) where T : RealmObject => (T)store.Find(typeof(T), primaryKey);
        public T Find<T>(Guid? primaryKey) where T : RealmObject => (T)store.Find(typeof(T), primaryKey);
        public T Find<T>(string primaryKey) where T : RealmObject => (T)store.Find(typeof(T), primaryKey);

        /// <summary>Needs a write transaction. Returns the stored object, which with update may be an earlier one.</summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject => (T)store.Add(obj, update);

        public void Remove(RealmObject obj) => store.Remove(obj);

        public void RemoveAll<T>() where T : RealmObject => store.RemoveAll(typeof(T));

        public Transaction BeginWrite() {
            store.BeginWrite(Config.IsReadOnly);
            return new Transaction(store);
        }

        /// <summary>Runs the action in a write transaction and commits it; an exception rolls it back.</summary>
        public void Write(Action action) {
            using (var t = BeginWrite()) {
                action();
                t.Commit();
            }
        }

        public void Dispose() { }
    }

    /// <summary>A write in progress: Commit saves it; Dispose without Commit goes back to the last commit.</summary>
    public sealed class Transaction : IDisposable {
        Store store;

        internal Transaction(Store store) { this.store = store; }

        public void Commit() {
            if (store == null) throw new InvalidOperationException("The transaction has already ended.");
            var s = store;
            store = null;
            s.Commit();
        }

        void Rollback() {
            if (store == null) throw new InvalidOperationException("The transaction has already ended.");
            var s = store;
            store = null;
            s.Rollback();
        }

        public void Dispose() {
            if (store != null) Rollback();
        }
    }

    internal sealed class StoreSet<T> : IEnumerable<T> where T : RealmObject {
        readonly Store store;
        internal StoreSet(Store store) { this.store = store; }
        public IEnumerator<T> GetEnumerator() => store.Snapshot(typeof(T)).Cast<T>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
