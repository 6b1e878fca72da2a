/*
 * Checks the type-4 header reader and the wind reader on sample headers of element 5 and element
 * 101. It covers the decoding of two wind records and the exception for an impossible date.
 */
using System;
using Xunit;

namespace AWXToolbox.Tests
{
    public class AWXProduct4Tests : AwxTests
    {
        [Fact]
        public void ReadHead_ReadsCountAndTimes()
        {
            AWXProduct4 p = new AWXProduct4();

            Assert.True(p.ReadHead(m_files.Write(4, Samples.Head4(5, 3), w => { })));

            Assert.Equal(3, p.m_param.elementCount);
            Assert.Equal(new DateTime(2026, 7, 15, 6, 0, 0), p.m_param.timeBegin);
            Assert.Equal(new DateTime(2026, 7, 15, 6, 45, 0), p.m_param.timeEnd);
            // The text is made from the 12-byte file name in the first header and the product
            // type.
            Assert.Equal("TESTFILE文件，第4类数据", p.ToString());
        }

        [Fact]
        public void AMV_ReadFile_ReadsWinds()
        {
            AWXProduct4_AMV p = new AWXProduct4_AMV();

            Assert.True(p.ReadFile(m_files.Write(4, Samples.Head4(101), Samples.Winds)));

            Assert.Equal(2, p.m_elementValue.Length);
            AWXProduct4_AMV.ELEMENT_VALUE a = p.m_elementValue[0], b = p.m_elementValue[1];
            // Latitude and longitude come from hundredths, so 3025 becomes 30.25, and the quality
            // is its stored value over 200, so 170 becomes 0.85. The 24 bytes after the seventh
            // field are skipped.
            Assert.Equal((30.25f, 118.5f, (short)250, (short)270, (short)15, (short)9500, (short)-45, 0.85f),
                (a.lat, a.lon, a.level, a.windDirect, a.windSpeed, a.cloudTopHeight, a.cloudTopTemperature, a.Qi));
            Assert.Equal((-12.34f, -70f, (short)850, (short)90, (short)3, (short)1500, (short)12, 1f),
                (b.lat, b.lon, b.level, b.windDirect, b.windSpeed, b.cloudTopHeight, b.cloudTopTemperature, b.Qi));
            Assert.Equal("FY2E云导风" + new DateTime(2026, 7, 15, 6, 0, 0).ToString("f"), p.ToString());
        }

        [Fact]
        public void AMV_ReadHead_RefusesOtherElement()
        {
            // The wind reader accepts only element 101, so element 5 is refused at the header.
            Assert.False(new AWXProduct4_AMV().ReadHead(m_files.Write(4, Samples.Head4(5), Samples.Winds)));
        }

        [Fact]
        public void ReadHead_ImpossibleDate_Throws()
        {
            // Month 0 throws rather than returning false.
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() =>
                new AWXProduct4().ReadHead(m_files.Write(4, Samples.Head4(101, 2, 0), Samples.Winds)));
        }
    }
}
