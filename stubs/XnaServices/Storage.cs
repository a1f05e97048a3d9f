// Stands in for the Xbox storage devices (Microsoft.Xna.Framework.Storage: StorageDevice,
// StorageContainer, XNA 3.1's form). The device is the disk: each title's container is a folder
// under the user's data folder, or under $IKAROIDS_STORAGE when that is set.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Opens (and makes, the first time) the title's folder.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("IKAROIDS_STORAGE");
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }

            string path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The folder the game runs from.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar); }
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
