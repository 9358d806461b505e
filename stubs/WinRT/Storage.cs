// Stand-in for Windows.Storage and Windows.Storage.Streams, and for the .NET-for-WinRT stream
// helpers (OpenStreamForReadAsync, AsStreamForWrite ...): real files in real folders, and real settings.
// ApplicationData's folders live under the user's data folder ($XDG_CONFIG_HOME or ~/.config),
// in a folder named after the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting = 1, OpenIfExists = 3 }

    public enum NameCollisionOption { ReplaceExisting = 1 }

    public enum FileAccessMode { Read = 0, ReadWrite = 1 }

    public interface IStorageItem
    {
        string Name { get; }
        string Path { get; }
    }

    public interface IStorageFolder : IStorageItem
    {
        IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options);
        IAsyncOperation<StorageFile> GetFileAsync(string name);
    }

    public interface IStorageFile : IStorageItem
    {
        IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode);
        IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync();
    }

    public sealed class ApplicationData
    {
        static ApplicationData current;

        public static ApplicationData Current
        {
            get { return current ?? (current = new ApplicationData()); }
        }

        public StorageFolder RoamingFolder { get; private set; }
        public StorageFolder LocalFolder { get; private set; }
        public ApplicationDataContainer LocalSettings { get; private set; }

        ApplicationData()
        {
            string root = global::System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), Package.Current.Id.Name);
            RoamingFolder = new StorageFolder(global::System.IO.Path.Combine(root, "RoamingState"));
            LocalFolder = new StorageFolder(global::System.IO.Path.Combine(root, "LocalState"));
            LocalSettings = new ApplicationDataContainer(global::System.IO.Path.Combine(root, "Settings", "settings.json"));
        }
    }

    /// <summary>Settings kept in a JSON file: strings, booleans and numbers (numbers come back as double).</summary>
    public sealed class ApplicationDataContainer
    {
        public ApplicationDataContainer(string file) { Values = new ApplicationDataContainerSettings(file); }

        public ApplicationDataContainerSettings Values { get; private set; }
    }

    public sealed class ApplicationDataContainerSettings
    {
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal ApplicationDataContainerSettings(string file)
        {
            this.file = file;
            if (File.Exists(file))
                foreach (KeyValuePair<string, JsonElement> v in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                    values[v.Key] = v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString() : v.Value.ValueKind == JsonValueKind.Number ? v.Value.GetDouble() : (object)(v.Value.ValueKind == JsonValueKind.True);
        }

        public object this[string key]
        {
            get { lock (values) return values.TryGetValue(key, out object v) ? v : null; }
            set
            {
                lock (values)
                {
                    values[key] = value;
                    Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(file));
                    File.WriteAllText(file, JsonSerializer.Serialize(values));
                }
            }
        }

        public bool ContainsKey(string key) { lock (values) return values.ContainsKey(key); }
    }

    public sealed class StorageFolder : IStorageFolder
    {
        public StorageFolder(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Name { get { return global::System.IO.Path.GetFileName(Path); } }
        public string Path { get; private set; }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return AsyncInfo.Run(() =>
            {
                string file = global::System.IO.Path.Combine(Path, desiredName);
                // Any option other than ReplaceExisting opens an existing file here. This enum
                // leaves out Windows.Storage's GenerateUniqueName (0) and FailIfExists (2), which
                // would pick a new name or throw instead.
                if (options == CreationCollisionOption.ReplaceExisting || !File.Exists(file))
                    File.WriteAllBytes(file, new byte[0]);
                return new StorageFile(file);
            });
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            return AsyncInfo.Run(() =>
            {
                string file = global::System.IO.Path.Combine(Path, name);
                if (!File.Exists(file))
                    throw new FileNotFoundException("The system cannot find the file specified.", file);
                return new StorageFile(file);
            });
        }
    }

    public sealed class StorageFile : IStorageFile
    {
        public StorageFile(string path) { Path = path; }

        public string Name { get { return global::System.IO.Path.GetFileName(Path); } }
        public string Path { get; private set; }

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return AsyncInfo.Run<IRandomAccessStream>(() => new RandomAccessStream(new FileStream(Path, FileMode.Open, accessMode == FileAccessMode.Read ? FileAccess.Read : FileAccess.ReadWrite)));
        }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            return AsyncInfo.Run<IRandomAccessStreamWithContentType>(() => new RandomAccessStream(new FileStream(Path, FileMode.Open, FileAccess.Read)));
        }

        public IAsyncAction RenameAsync(string desiredName, NameCollisionOption option)
        {
            return AsyncInfo.Run(() =>
            {
                string target = global::System.IO.Path.Combine(global::System.IO.Path.GetDirectoryName(Path), desiredName);
                File.Move(Path, target, option == NameCollisionOption.ReplaceExisting);
                Path = target;
            });
        }
    }

    public static class FileIO
    {
        public static IAsyncOperation<string> ReadTextAsync(IStorageFile file)
        {
            return AsyncInfo.Run(() => File.ReadAllText(file.Path));
        }

        public static IAsyncAction WriteTextAsync(IStorageFile file, string contents)
        {
            return AsyncInfo.Run(() => File.WriteAllText(file.Path, contents));
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    public interface IInputStream : IDisposable { }

    public interface IOutputStream : IDisposable
    {
        IAsyncOperation<bool> FlushAsync();
    }

    public interface IRandomAccessStream : IInputStream, IOutputStream
    {
        IOutputStream GetOutputStreamAt(ulong position);
    }

    public interface IRandomAccessStreamWithContentType : IRandomAccessStream { }

    /// <summary>A WinRT stream over a .NET stream: its output streams write through at a position.</summary>
    internal sealed class RandomAccessStream : IRandomAccessStreamWithContentType
    {
        internal readonly Stream Stream;

        public RandomAccessStream(Stream stream) { Stream = stream; }

        /// <summary>
        /// Windows.Storage returns a separate output stream that leaves the random access stream
        /// alone. This stub moves the shared stream's position and returns the same object, so
        /// disposing the output stream closes the whole file.
        /// </summary>
        public IOutputStream GetOutputStreamAt(ulong position)
        {
            Stream.Position = (long)position;
            return this;
        }

        public IAsyncOperation<bool> FlushAsync()
        {
            return AsyncInfo.Run(() => { Stream.Flush(); return true; });
        }

        public void Dispose() { Stream.Dispose(); }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForReadAsync(this IStorageFolder rootDirectory, string relativePath)
        {
            return AsyncInfo.Run<Stream>(() => new FileStream(Path.Combine(rootDirectory.Path, relativePath), FileMode.Open, FileAccess.Read)).AsTask();
        }

        public static Task<Stream> OpenStreamForWriteAsync(this IStorageFolder rootDirectory, string relativePath, CreationCollisionOption creationCollisionOption)
        {
            return AsyncInfo.Run<Stream>(() => new FileStream(rootDirectory.CreateFileAsync(relativePath, creationCollisionOption).AsTask().Result.Path, FileMode.Open, FileAccess.ReadWrite)).AsTask();
        }
    }

    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IInputStream windowsRuntimeStream)
        {
            return ((RandomAccessStream)windowsRuntimeStream).Stream;
        }

        public static Stream AsStreamForWrite(this IOutputStream windowsRuntimeStream)
        {
            return ((RandomAccessStream)windowsRuntimeStream).Stream;
        }
    }
}
