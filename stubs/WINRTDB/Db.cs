// Stand-in for WINRTDB, the small object store DraleRel keeps its ad sessions and network requests in.
// A table is held in memory and kept as a JSON file (DataContract serialization) in the database's
// folder; changes are written at the end of a bulk write and on Flush.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace WINRTDB
{
    public sealed class DbInstance
    {
        internal readonly object Lock = new object();
        readonly string folder;
        readonly Dictionary<string, IDbTable> tables = new Dictionary<string, IDbTable>();

        public DbInstance(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>The table of that name (made on first use); a row's key is what <paramref name="key"/> gives for it.</summary>
        public DbTable<T> Table<T>(string name, Func<T, object> key)
        {
            lock (Lock)
            {
                if (!tables.ContainsKey(name))
                    tables[name] = new DbTable<T>(this, Path.Combine(folder, name + ".json"), key);
                return (DbTable<T>)tables[name];
            }
        }

        /// <summary>Runs the changes as one write: no other table operation runs meanwhile, and they are on disk after it.</summary>
        public Task BulkWriteAsync(Action changes)
        {
            return Task.Run(() =>
            {
                lock (Lock)
                {
                    changes();
                    Flush();
                }
            });
        }

        public void Flush()
        {
            lock (Lock)
                foreach (IDbTable table in tables.Values)
                    table.Write();
        }
    }

    internal interface IDbTable
    {
        void Write();
    }

    public sealed class DbTable<T> : IDbTable
    {
        readonly DbInstance db;
        readonly string file;
        readonly Func<T, object> key;
        readonly Dictionary<object, T> rows = new Dictionary<object, T>();
        bool dirty;

        internal DbTable(DbInstance db, string file, Func<T, object> key)
        {
            this.db = db;
            this.file = file;
            this.key = key;
            if (File.Exists(file))
                using (FileStream stream = File.OpenRead(file))
                    foreach (T row in (List<T>)new DataContractJsonSerializer(typeof(List<T>)).ReadObject(stream))
                        rows[key(row)] = row;
        }

        public Task<List<T>> LoadAllAsync()
        {
            lock (db.Lock)
                return Task.FromResult(rows.Values.ToList());
        }

        /// <summary>The row with that key (the very object saved), default when there is none.</summary>
        public T LoadByKey<TKey>(TKey rowKey)
        {
            lock (db.Lock)
                return rows.TryGetValue(rowKey, out T row) ? row : default(T);
        }

        public void Save(T row)
        {
            lock (db.Lock)
            {
                rows[key(row)] = row;
                dirty = true;
            }
        }

        public void DeleteByKey(object rowKey)
        {
            lock (db.Lock)
                dirty |= rows.Remove(rowKey);
        }

        void IDbTable.Write()
        {
            if (!dirty)
                return;
            using (FileStream stream = File.Create(file + ".new"))
                new DataContractJsonSerializer(typeof(List<T>)).WriteObject(stream, rows.Values.ToList());
            File.Move(file + ".new", file, true);
            dirty = false;
        }
    }
}
