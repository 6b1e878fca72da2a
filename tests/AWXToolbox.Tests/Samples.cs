using System;
using System.Linq;

namespace AWXToolbox.Tests
{
    /// <summary>
    /// Second headers and data of the sample products.
    /// </summary>
    public static class Samples
    {
        public static readonly byte[] Red = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        public static readonly byte[] Green = Red.Reverse().ToArray();
        public static readonly byte[] Blue = Enumerable.Repeat((byte)7, 256).ToArray();

        // 4 x 3 Mercator infrared image, 2026-07-15 06:30, palette and four calibration entries.
        public static Action<AwxWriter> Image(int month = 7)
        {
            return w => w.Text("FY2E", 8)
                .I16(2026, month, 15, 6, 30, 1, 2, 4, 3, 0, 0, 1,
                    6000, -1000, 7000, 14050, 2500, 10525, 3000, 6000, 500, 500, 0, 0,
                    768, 8, 0, 0)
                .Raw(Red).Raw(Green).Raw(Blue)
                .I16(100, 200, 300, 65000);
        }

        public static readonly Action<AwxWriter> Pixels = w => w.Raw(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);

        // 4 x 4 grid from 70E 60N to 71E 59N in 0.25 degree steps, values (code + 0) / 10, land,
        // cloud, water and ice codes 3001 to 3004, quality range 2000 to 3500 (values 200 to 350).
        public static Action<AwxWriter> Grid(int elementSize = 2, int elementID = 1, int timeRange = 4, int month = 6)
        {
            return w => w.Text("FY2E", 8)
                .I16(elementID, elementSize, 0, 10, timeRange,
                    2026, month, 1, 0, 0, 2026, 6, 30, 23, 59,
                    6000, 7000, 5900, 7100, 0, 25, 25, 4, 4,
                    1, 3001, 1, 3002, 1, 3003, 1, 3004, 1, 3500, 2000, 0);
        }

        public static readonly int[] Codes =
            { 2000, 2100, 2200, 2300, 2400, 3001, 2500, 2600, 3002, 3003, 3004, 2700, 2800, 3600, -5, 1000 };

        public static Action<AwxWriter> Codes16(int[] codes)
        {
            return w => { foreach (int c in codes) w.I16(c); };
        }

        public static readonly Action<AwxWriter> CodeData = Codes16(Codes);

        // Type-4 header: count elements of the given ID, 2026-07-15 06:00 to 06:45.
        public static Action<AwxWriter> Head4(int elementID, int count = 2, int month = 7)
        {
            return w => w.Text("FY2E", 8)
                .I16(elementID, 2, count, 2026, month, 15, 6, 0, 2026, 7, 15, 6, 45, 0, 0, 0);
        }

        // Two 40-byte wind records: seven fields, 24 bytes not kept, then the quality.
        public static readonly Action<AwxWriter> Winds = w => w
            .I16(3025, 11850, 250, 270, 15, 9500, -45).Raw(new byte[24]).I16(170)
            .I16(-1234, -7000, 850, 90, 3, 1500, 12).Raw(new byte[24]).I16(200);
    }
}
