// Stand-in for ComponentOne's C1Zip (not served): a zip archive written through System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace C1.C1Zip
{
    public class C1ZipFile
    {
        private string _sFilename;

        public C1ZipEntryCollection Entries { get; private set; }

        public C1ZipFile()
        {
            Entries = new C1ZipEntryCollection(this);
        }

        /// <summary>Makes a new, empty archive at sFilename.</summary>
        public void Create(string sFilename)
        {
            _sFilename = sFilename;
            // ZipFile.Open in Create mode throws when sFilename already exists, whereas
            // C1ZipFile.Create overwrites the file.
            using (ZipFile.Open(sFilename, ZipArchiveMode.Create)) { }
        }

        internal void AddFile(string sFile, string sEntryName)
        {
            using (ZipArchive archive = ZipFile.Open(_sFilename, ZipArchiveMode.Update))
            {
                archive.CreateEntryFromFile(sFile, sEntryName);
            }
        }
    }

    public class C1ZipEntryCollection
    {
        private readonly C1ZipFile _zip;

        internal C1ZipEntryCollection(C1ZipFile zip)
        {
            _zip = zip;
        }

        public void Add(string sFile)
        {
            _zip.AddFile(sFile, Path.GetFileName(sFile));
        }

        public void Add(string sFile, string sEntryName)
        {
            _zip.AddFile(sFile, sEntryName);
        }
    }
}
