/*
 * Checks the genome registry and the soup image colours. registCellGroup is static and shared
 * across all tests, so records are found by the index returned or by their content, never by
 * assuming the list starts empty.
 */
using System.Drawing;
using System.Linq;
using Tierra;
using Xunit;

namespace Tierra.Tests
{
    public class CellRecordTests
    {
        [Fact]
        public void RegistCellKeepsEachGenomeOnce()
        {
            var soup = Enumerable.Range(0, 30000).Select(a => a % 32).ToArray();
            // Head 29990 with length 20 runs past the end of the 30000-slot soup, so the copy
            // wraps: soup[29990..29999], then soup[0..9].
            var cpu = new Cpu(1, 29990) { head = 29990, length = 20 };
            var code = Enumerable.Range(29990, 20).Select(a => a % 30000 % 32).ToArray();

            int first = CellRecord.registCell(cpu, soup);
            Assert.Equal(code, CellRecord.registCellGroup[first].codeAry);
            Assert.Equal(first, CellRecord.registCell(cpu, soup));

            // Slot 5 lies in the wrapped part. The genome changes, so it gets a new record with a
            // distinct colour, while the first record's stored copy stays as it was.
            soup[5] = 0;
            int changed = CellRecord.registCell(cpu, soup);
            Assert.NotEqual(first, changed);
            Assert.NotEqual(CellRecord.getColor(first), CellRecord.getColor(changed));
            Assert.Equal(code, CellRecord.registCellGroup[first].codeAry);
        }

        [Fact]
        public void SoupViewPaintsCellsInTheirRecordsColourAndCodesInTheirOwn()
        {
            var os = new TierraOS();
            os.mainExe();
            // The seed record is found by its first ten codes.
            int seed = CellRecord.registCellGroup.FindIndex(r => r.codeAry.Take(10).SequenceEqual(new[] { 1, 1, 1, 1, 4, 2, 3, 3, 24, 28 }));
            using (var image = os.getImage(800, 200))
                Assert.Equal(CellRecord.getColor(seed).ToArgb(), image.GetPixel(40, 6).ToArgb());

            os.isDrawCell = false;
            os.isDrawCode = true;
            using (var image = os.getImage(800, 200))
            {
                Assert.Equal(Color.LightGreen.ToArgb(), image.GetPixel(1, 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), image.GetPixel(501, 5).ToArgb());
            }
        }
    }
}
