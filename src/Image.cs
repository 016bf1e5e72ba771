using System.IO;

namespace AbcExplorer {
    /// <summary>
    /// An ABC-DOS or UFD-DOS disk image: the disk's 256-byte sectors in LBA order.
    /// </summary>
    public class Image {
        readonly byte[] _data;

        /// <summary>Wraps a whole image of 80, 160, 320 or 640 KB.</summary>
        public Image(byte[] data) {
            int kb = data.Length / 1024;
            if (data.Length % 1024 != 0 || (kb != 80 && kb != 160 && kb != 320 && kb != 640))
                throw new InvalidDataException(
                    $"{data.Length} bytes is no disk image; it must be 80, 160, 320 or 640 KB.");
            _data = data;
        }

        /// <summary>Reads an image file whole.</summary>
        public static Image Load(string path) => new Image(File.ReadAllBytes(path));

        /// <summary>Size in KB.</summary>
        public int Size => _data.Length / 1024;

        public int TotalSectors => _data.Length / 256;

        /// <summary>Sectors a cluster: disks over 320 KB allocate four at a time.</summary>
        public int ClusterSize => Size <= 320 ? 1 : 4;

        /// <summary>Sectors of the clusters that the MAP marks free.</summary>
        public int FreeSectors {
            get {
                int map = (Size <= 320 ? 6 : 14) * 256;
                int free = 0;
                // Only the disk's own clusters: bits past its end are not free space.
                for (int c = 0; c < TotalSectors / ClusterSize; c++)
                    if ((_data[map + (c >> 3)] & (0x80 >> (c & 7))) == 0) free++;
                return free * ClusterSize;
            }
        }

        /// <summary>ABC-DOS keeps its directory twice (LBA 8–15 and 16–23); UFD-DOS once, at 16–31.</summary>
        public bool UfdDos {
            get {
                for (int i = 8 * 256; i < 16 * 256; i++)
                    if (_data[i] != _data[i + 8 * 256]) return true;
                return false;
            }
        }

        /// <summary>Directory entries, less entry 0 of each sector, which is reserved.</summary>
        public int TotalLibEntries => (UfdDos ? 16 : 8) * 15;

        /// <summary>Directory entries whose first byte is 0xFF.</summary>
        public int FreeLibEntries {
            get {
                int first = UfdDos ? 16 : 8, free = 0;
                // LBA 8–15, or 16–31.
                for (int lba = first; lba < 2 * first; lba++)
                    for (int e = 1; e < 16; e++)
                        if (_data[lba * 256 + e * 16] == 0xFF) free++;
                return free;
            }
        }
    }
}
