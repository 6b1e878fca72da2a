/*
 * Checks behaviour shared by the AWX readers on files written into each test's own temporary
 * folder. Big-endian files must decode to the same headers and codes as little-endian ones, and
 * the extension header must be found past the filler bytes. Each reader must refuse a file of
 * another type, a missing file and an empty one. A file cut inside the second header must fail
 * both ReadHead and ReadData.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace AWXToolbox.Tests
{
    public class AWXBaseTests : AwxTests
    {
        [Theory]
        [InlineData(2)]
        [InlineData(4)]
        public void BigEndianFile_ReadsLikeLittleEndian(int elementSize)
        {
            AWXProduct3 le = new AWXProduct3(), be = new AWXProduct3();
            // Writes Samples.Codes as 16-bit codes, or as 32-bit codes times 100 so the wide case
            // holds values beyond 16 bits, such as 3600 becoming 360000.
            Action<AwxWriter> data = w =>
            {
                foreach (int c in Samples.Codes)
                {
                    if (elementSize == 2) w.I16(c);
                    else w.I32(c * 100);
                }
            };

            Assert.True(le.ReadFile(m_files.Write(3, Samples.Grid(elementSize), data)));
            Assert.True(be.ReadFile(m_files.Write(3, Samples.Grid(elementSize), data, true)));

            Assert.NotEqual(0, be.m_head1.byteOrder);
            Assert.Equal(le.m_head1.sizeRecord, be.m_head1.sizeRecord);
            Assert.Equal(le.m_head2, be.m_head2);
            Assert.Equal(le.m_param, be.m_param);
            Assert.Equal(le.m_index, be.m_index);
            // Samples.Codes[14] is -5, so this checks sign extension in big-endian order: as 16
            // bits it is written FF FB and must come back as -5; as 32 bits it is -500.
            Assert.Equal(-5 * (elementSize == 2 ? 1 : 100), be.m_index[14]);
        }

        [Fact]
        public void ExtensionHeader_ReadFromItsOffset()
        {
            AWXProduct4 p = new AWXProduct4();

            // The 30 filler bytes put the extension header at 40 + 40 + 30 = 110, since Head4
            // writes an 8-byte name and sixteen 16-bit fields.
            Assert.True(p.ReadHead(m_files.Write(4, Samples.Head4(5), w => { }, sizeFilled: 30)));

            Assert.Equal(30, p.m_head1.sizeFilled);
            Assert.Equal("TESTFILE.AWX", p.m_headExt.fileName);
            Assert.Equal("NSMC", p.m_headExt.manufacturer);
            Assert.Equal("FY2E", p.m_headExt.satelliteName);
            Assert.Equal("C1", p.m_headExt.copyright);
        }

        [Fact]
        public void Readers_RefuseOtherTypeMissingAndEmptyFiles()
        {
            string empty = m_files.PathOf("empty.awx"), missing = m_files.PathOf("missing.awx");
            File.WriteAllBytes(empty, new byte[0]);
            // Each reader is paired with a file of a type it does not read; the type-4 headers
            // here are written as type 3.
            var cases = new (Func<string, bool> read, string otherType)[] {
                (new AWXProduct1().ReadFile, m_files.Write(3, Samples.Image(), Samples.Pixels)),
                (new AWXProduct3().ReadFile, m_files.Write(1, Samples.Grid(), Samples.CodeData)),
                (new AWXProduct4().ReadHead, m_files.Write(3, Samples.Head4(5), w => { })),
                (new AWXProduct4_AMV().ReadFile, m_files.Write(3, Samples.Head4(101), Samples.Winds)) };

            foreach (var c in cases)
            {
                Assert.False(c.read(c.otherType));
                Assert.False(c.read(missing));
                Assert.False(c.read(empty));
            }
        }

        // The file ends inside the second header, after the fields that ReadData would use.
        private string CutInHead2(int type, Action<AwxWriter> head2)
        {
            string path = m_files.Write(type, head2, w => { });
            // 54 bytes keep the 40-byte first header and 14 bytes of the second: the 8-byte
            // satellite name and three 16-bit fields.
            File.WriteAllBytes(path, File.ReadAllBytes(path).Take(54).ToArray());
            return path;
        }

        [Fact]
        public void ReadData_BeforeSecondHeader_ReturnsFalse()
        {
            AWXProduct1 p1 = new AWXProduct1();
            AWXProduct3 p3 = new AWXProduct3();
            AWXProduct4_AMV amv = new AWXProduct4_AMV();
            string f1 = CutInHead2(1, Samples.Image()), f3 = CutInHead2(3, Samples.Grid());
            // A count of 0 means the wind file needs no records, so its false result does not rest
            // on missing records.
            string f4 = CutInHead2(4, Samples.Head4(101, 0));

            Assert.False(p1.ReadHead(f1) || p3.ReadHead(f3) || amv.ReadHead(f4));
            Assert.False(p1.ReadData(f1));
            Assert.False(p3.ReadData(f3));
            Assert.False(amv.ReadData(f4));
        }
    }
}
