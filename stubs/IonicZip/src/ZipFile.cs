// Stand-in for the Ionic (DotNetZip) zip library, written from the calls in
// Dorrevia.MiniScada.Utilities (PatTranslationsProvider); not the published library. It hands the
// work on to System.IO.Compression. Only the members that part uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Ionic.Utils.Zip
{
    /// <summary>
    /// A zip archive opened for reading from a file.
    /// </summary>
    public class ZipFile : IDisposable
    {
        private readonly ZipArchive _archive;

        public ZipFile(string fileName)
        {
            _archive = System.IO.Compression.ZipFile.OpenRead(fileName);
        }

        /// <summary>
        /// The entries in archive order; each keeps its name after the archive is disposed.
        /// </summary>
        public ReadOnlyCollection<ZipEntry> Entries
        {
            get { return _archive.Entries.Select(e => new ZipEntry(e.FullName)).ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Writes the uncompressed content of the named entry to the stream, leaving the stream at
        /// its end. Throws ArgumentException when the archive holds no such entry.
        /// </summary>
        public void Extract(string fileName, Stream outputStream)
        {
            ZipArchiveEntry entry = _archive.GetEntry(fileName);
            if (entry == null)
            {
                throw new ArgumentException(string.Format("The entry {0} is not in the archive.", fileName), "fileName");
            }

            using (Stream input = entry.Open())
            {
                input.CopyTo(outputStream);
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }

    /// <summary>
    /// One entry of a ZipFile, known by its name within the archive.
    /// </summary>
    public class ZipEntry
    {
        internal ZipEntry(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
