/*
 * Builds zeroed images of a chosen size with a few bytes set, logs their summary through
 * AppLog.DiskInfo and checks the text. It also checks that Load rejects a file of a size no disk
 * has.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace AbcExplorer {
    [Collection("AppLog")]
    public class ImageTests {
        // The logged summary of a kb KB image whose MAP at LBA map starts with the byte used,
        // with sixteen free directory sectors from LBA lib and a file at entry 1 of each of files.
        static string Summary(int kb, int map, byte used, int lib, params int[] files) {
            var data = new byte[kb * 1024];
            data[map * 256] = used;
            // Sixteen sectors of 0xFF from LBA 8 make both copies at 8–15 and 16–23 equal, so
            // UfdDos is false. From LBA 16, they leave 8–15 zero, so the copies differ.
            for (int i = lib * 256; i < (lib + 16) * 256; i++) data[i] = 0xFF;
            foreach (int lba in files) data[lba * 256 + 16] = (byte)'A';
            var box = new RichTextBox();
            AppLog.Attach(box);
            AppLog.DiskInfo(new Image(data), "disk");
            return box.Text;
        }

        [Fact]
        public void AbcDosSummary() {
            // 0xF0 marks clusters 0–3 used, which at one sector a cluster is 4 of 640. Only LBA
            // 8–15 are counted, so the file in the copy at 16 adds nothing: 120 − 119 free = 1
            // used.
            string log = Summary(160, 6, 0xF0, 8, 8, 16);
            Assert.Contains("Format:    ABC-DOS,  160 KB,  cluster size: 1", log);
            Assert.Contains("Sectors:   640 total,  4 used,  636 free", log);
            Assert.Contains("MAP:       LBA 6 / 7", log);
            Assert.Contains("Lib:       LBA 8–23,  1/120 entries used", log);
        }

        [Fact]
        public void UfdDosSummary() {
            // 0xC0 marks clusters 0 and 1 used, which at four sectors a cluster is 8 of 2560.
            string log = Summary(640, 14, 0xC0, 16, 30);
            Assert.Contains("Format:    UFD-DOS,  640 KB,  cluster size: 4", log);
            Assert.Contains("Sectors:   2560 total,  8 used,  2552 free", log);
            Assert.Contains("MAP:       LBA 14 / 15", log);
            Assert.Contains("Lib:       LBA 16–31,  1/240 entries used", log);
        }

        [Fact]
        public void LoadRefusesALengthThatIsNoDisk() {
            string file = Path.GetTempFileName();
            // 100 KB is not among the accepted sizes.
            File.WriteAllBytes(file, new byte[100 * 1024]);
            Assert.Throws<InvalidDataException>(() => Image.Load(file));
            File.Delete(file);
        }
    }
}
