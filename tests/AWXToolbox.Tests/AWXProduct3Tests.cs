/*
 * Checks the grid reader on a 4 by 4 sample grid. It covers header fields scaled from hundredths
 * and codes of one, two or four bytes turned into values by dividing by 10. It also covers
 * point-to-cell conversions, the texts built from product type and time range, and special or
 * out-of-range codes. Bad sizes, points off the grid and impossible dates are tested as well.
 */
using System;
using System.Linq;
using Xunit;

namespace AWXToolbox.Tests
{
    public class AWXProduct3Tests : AwxTests
    {
        private AWXProduct3 Read(Action<AwxWriter> head2, Action<AwxWriter> data)
        {
            AWXProduct3 p = new AWXProduct3();
            Assert.True(p.ReadFile(m_files.Write(3, head2, data)));
            return p;
        }

        [Fact]
        public void ReadFile_ReadsGridOfTwoByteCodes()
        {
            AWXProduct3 p = Read(Samples.Grid(), Samples.CodeData);

            Assert.Equal(200f, p.m_param.valueMin);
            Assert.Equal(350f, p.m_param.valueMax);
            Assert.Equal(70f, p.m_param.lonLeft);
            Assert.Equal(71f, p.m_param.lonRight);
            Assert.Equal(60f, p.m_param.latUp);
            Assert.Equal(59f, p.m_param.latDown);
            // The 25-hundredths step gives 0.25 degree; it is negative for latitude because rows
            // run from 60N down to 59N.
            Assert.Equal(0.25f, p.m_param.lonInv);
            Assert.Equal(-0.25f, p.m_param.latInv);
            Assert.Equal(4, p.m_param.width);
            Assert.Equal(4, p.m_param.height);
            Assert.Equal(new DateTime(2026, 6, 1, 0, 0, 0), p.m_param.timeBegin);
            Assert.Equal(new DateTime(2026, 6, 30, 23, 59, 0), p.m_param.timeEnd);
            Assert.Equal(Samples.Codes, p.m_index);
            Assert.Equal(250f, p.m_value[6]);
            Assert.Equal(-0.5f, p.m_value[14]);
        }

        [Fact]
        public void LookUps_ByCellAndByPoint()
        {
            AWXProduct3 p = Read(Samples.Grid(), Samples.CodeData);
            int x, y;
            float lon, lat;

            // From 70E and 60N in 0.25 steps, (70.6 - 70) / 0.25 = 2.4 gives column 2 and (60 -
            // 59.7) / 0.25 = 1.2 gives row 1. Back again, cell (2, 1) starts at 70.5E and 59.75N,
            // and its code is Codes[1 * 4 + 2] = 2500.
            p.GTI(70.6f, 59.7f, out x, out y);
            p.ITG(2, 1, out lon, out lat);

            Assert.Equal((2, 1), (x, y));
            Assert.Equal((70.5f, 59.75f), (lon, lat));
            Assert.Equal(2500, p.GetIndex(2, 1));
            Assert.Equal(2500, p.GetIndex(70.6f, 59.7f));
            Assert.Equal(250f, p.GetValue(2, 1));
            Assert.Equal(250f, p.GetValue(70.6f, 59.7f));
        }

        [Fact]
        public void ToString_DescribesProduct()
        {
            AWXProduct3 p = Read(Samples.Grid(), Samples.CodeData);

            Assert.Equal("海温(K)", p.GetProductTypeString());
            // The date part uses the current culture's "f" format, so the expected text holds
            // under any locale; time range 4 adds its text after the date.
            Assert.Equal("FY2E卫星海温(K)" + new DateTime(2026, 6, 1).ToString("f") + "月平均", p.ToString());
        }

        [Fact]
        public void UnknownTypeAndTimeRange_GiveDefaultTexts()
        {
            Assert.Equal("未知的产品类型", new AWXProduct3().GetProductTypeString());

            // Element ID 999 and time range 99 match no known entry, so both fall back to their
            // default texts.
            AWXProduct3 p = Read(Samples.Grid(2, 999, 99), Samples.CodeData);

            Assert.Equal("未知的产品类型", p.GetProductTypeString());
            Assert.EndsWith("未知的产品类型" + p.m_param.timeBegin.ToString("f") + "未知的时间范围", p.ToString());
        }

        [Theory]
        [InlineData(1)]
        [InlineData(4)]
        public void ReadData_DecodesOneAndFourByteCodes(int elementSize)
        {
            // One-byte codes 240 to 255 cover the top of the unsigned byte range; four-byte codes
            // run from 70000 down to -80000, beyond 16 bits in both directions.
            int[] codes = Enumerable.Range(0, 16).Select(i => elementSize == 1 ? 240 + i : 70000 - i * 10000).ToArray();
            AWXProduct3 p = Read(Samples.Grid(elementSize), w =>
            {
                foreach (int c in codes)
                {
                    if (elementSize == 1) w.Raw((byte)c);
                    else w.I32(c);
                }
            });

            Assert.Equal(codes, p.m_index);
            Assert.Equal(codes.Select(c => c / 10f), p.m_value);
        }

        [Fact]
        public void ReadData_RefusesOtherSizeAndTruncatedGrid()
        {
            AWXProduct3 p = new AWXProduct3();

            // An element size of 3 is refused, and so is data that holds only 15 of the 16 cells.
            Assert.False(p.ReadFile(m_files.Write(3, Samples.Grid(3), Samples.CodeData)));
            Assert.False(p.ReadFile(m_files.Write(3, Samples.Grid(), Samples.Codes16(Samples.Codes.Take(15).ToArray()))));
        }

        [Fact]
        public void Values_SpecialCodesAndOutOfQualityRange_GiveMinus999()
        {
            AWXProduct3 p = Read(Samples.Grid(), Samples.CodeData);

            // Indexes 5, 8, 9 and 10 hold the special codes 3001 to 3004.
            Assert.All(new[] { 5, 8, 9, 10 }, i => Assert.Equal(-999f, p.m_value[i]));
            // Codes 3600 and 1000 lie outside the quality range 2000 to 3500 yet keep 360 and 100
            // in m_value. Only GetValue gives -999 for them, at cells (1, 3) and (3, 3).
            Assert.Equal((360f, 100f), (p.m_value[13], p.m_value[15]));
            Assert.Equal((-999f, -999f), (p.GetValue(1, 3), p.GetValue(3, 3)));
        }

        [Fact]
        public void OutsideBoundsOrGrid_Throws()
        {
            AWXProduct3 p = Read(Samples.Grid(), Samples.CodeData);
            int x, y;
            float lon, lat;

            // 69.9 lies west of 70E, 60.1 north of 60N, and 71 is the east edge itself, which
            // counts as outside; column 4 and rows 4 and -1 lie outside 0 to 3.
            Assert.Throws<Exception>(() => p.GetIndex(69.9f, 59.5f));
            Assert.Throws<Exception>(() => p.GetValue(70.5f, 60.1f));
            Assert.Throws<Exception>(() => p.GTI(71f, 59.5f, out x, out y));
            Assert.Throws<Exception>(() => p.ITG(4, 0, out lon, out lat));
            Assert.Throws<Exception>(() => p.GetIndex(0, 4));
            Assert.Throws<Exception>(() => p.GetValue(0, -1));
        }

        [Fact]
        public void ReadHead_ImpossibleDate_Throws()
        {
            // Unlike the image reader, this reader lets month 13 surface from ReadHead as an
            // exception.
            Assert.ThrowsAny<ArgumentOutOfRangeException>(() =>
                new AWXProduct3().ReadHead(m_files.Write(3, Samples.Grid(month: 13), Samples.CodeData)));
        }
    }
}
