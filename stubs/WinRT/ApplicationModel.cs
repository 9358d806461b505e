// Stand-in for Windows.ApplicationModel (package identity, launch and suspend arguments) and
// Windows.ApplicationModel.Resources (ResourceLoader reading the shipped Strings/<language>/Resources.resw).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Windows.Storage;

namespace Windows.ApplicationModel
{
    /// <summary>The installed program: its folder is the program's folder, its identity the program's assembly.</summary>
    public sealed class Package
    {
        static Package current;

        public static Package Current
        {
            get { return current ?? (current = new Package()); }
        }

        public PackageId Id { get; private set; }
        public StorageFolder InstalledLocation { get; private set; }

        Package()
        {
            Assembly app = Windows.UI.Xaml.Application.Current != null ? Windows.UI.Xaml.Application.Current.GetType().Assembly : Assembly.GetEntryAssembly();
            AssemblyName name = app.GetName();
            Version v = name.Version;
            Id = new PackageId { Name = name.Name, Version = new PackageVersion { Major = (ushort)v.Major, Minor = (ushort)v.Minor, Build = (ushort)v.Build, Revision = (ushort)v.Revision } };
            InstalledLocation = new StorageFolder(AppContext.BaseDirectory);
        }
    }

    public sealed class PackageId
    {
        public string Name { get; internal set; }
        /// <summary>
        /// This stub gives the bare package name, while in WinRT the family name is the package
        /// name joined by an underscore to the publisher id.
        /// </summary>
        public string FamilyName { get { return Name; } }
        public PackageVersion Version { get; internal set; }
    }

    public struct PackageVersion
    {
        public ushort Major, Minor, Build, Revision;
    }

    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }

    public sealed class SuspendingOperation
    {
        public DateTimeOffset Deadline { get; } = DateTimeOffset.Now.AddSeconds(5);

        /// <summary>The deferrals handed out, as the host keeps them to know when it may suspend.</summary>
        public List<SuspendingDeferral> Deferrals { get; } = new List<SuspendingDeferral>();

        public SuspendingDeferral GetDeferral()
        {
            SuspendingDeferral deferral = new SuspendingDeferral();
            lock (Deferrals)
                Deferrals.Add(deferral);
            return deferral;
        }
    }

    public sealed class SuspendingDeferral
    {
        public bool IsCompleted { get; private set; }

        public void Complete()
        {
            IsCompleted = true;
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public LaunchActivatedEventArgs(string arguments) { Arguments = arguments; }

        public string Arguments { get; private set; }
    }
}

namespace Windows.ApplicationModel.Resources
{
    /// <summary>Reads Strings/&lt;language&gt;/Resources.resw of the install folder: the current culture's, else en-US.</summary>
    public sealed class ResourceLoader
    {
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public ResourceLoader()
        {
            string root = Path.Combine(Package.Current.InstalledLocation.Path, "Strings");
            foreach (string language in new[] { "en-US", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, CultureInfo.CurrentUICulture.Name })
            {
                string file = Path.Combine(root, language, "Resources.resw");
                if (language.Length > 0 && File.Exists(file))
                    foreach (XElement data in XDocument.Load(file).Root.Elements("data"))
                        strings[(string)data.Attribute("name")] = (string)data.Element("value");
            }
        }

        public string GetString(string resource)
        {
            string value;
            return strings.TryGetValue(resource, out value) ? value : "";
        }
    }
}
