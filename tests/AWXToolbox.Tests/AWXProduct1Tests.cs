/*
 * Checks that the cloud image reader decodes the sample Mercator image in both byte orders and
 * refuses a header whose month is impossible.
 */
using System;
using Xunit;

namespace AWXToolbox.Tests
{
    public class AWXProduct1Tests : AwxTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadFile_ReadsCloudImage(bool bigEndian)
        {
            AWXProduct1 p = new AWXProduct1();

            Assert.True(p.ReadFile(m_files.Write(1, Samples.Image(), Samples.Pixels, bigEndian)));

            // Boundaries are stored in hundredths of a degree: 14050 becomes 140.5 and -1000
            // becomes -10.
            Assert.Equal(70f, p.m_param.lonLeft);
            Assert.Equal(140.5f, p.m_param.lonRight);
            Assert.Equal(60f, p.m_param.latUp);
            Assert.Equal(-10f, p.m_param.latDown);
            Assert.Equal(25f, p.m_param.latCenter);
            Assert.Equal(105.25f, p.m_param.lonCenter);
            Assert.Equal(new DateTime(2026, 7, 15, 6, 30, 0), p.m_param.fileTime);
            Assert.Equal("红外云图", p.m_param.channelName);
            Assert.Equal("麦卡托投影", p.m_param.projectionName);
            Assert.Equal("FY2E卫星麦卡托投影红外云图 2026年07月15日 06:30", p.m_param.description);
            Assert.Equal(Samples.Red, p.m_head2.colorR);
            Assert.Equal(Samples.Green, p.m_head2.colorG);
            Assert.Equal(Samples.Blue, p.m_head2.colorB);
            // 65000 stays positive, so calibration entries are read unsigned.
            Assert.Equal(new ushort[] { 100, 200, 300, 65000 }, p.m_head2.calibration);
            // Twelve pixel bytes fill the 4 by 3 image.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }, p.m_byte);
        }

        [Fact]
        public void ReadHead_ImpossibleDate_ReturnsFalse()
        {
            // Month 13 makes this reader return false, whereas the grid and type-4 readers throw
            // for an impossible date.
            Assert.False(new AWXProduct1().ReadHead(m_files.Write(1, Samples.Image(13), Samples.Pixels)));
        }
    }
}
