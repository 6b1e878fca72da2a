/*
 * Reads one AWX file with the first toolbox reader that accepts it and prints its main fields. For
 * a grid product given LON and LAT, it also prints the cell, code and value at that point. Main
 * checks the argument count and turns any exception from Print into its message and exit code 1.
 * Print tries the readers in a fixed order, and the first read that returns true decides the
 * output. A file that no reader accepts also gives exit code 1.
 */
using System;
using System.Globalization;
using AWXToolbox;

namespace AWXInfo
{
    /// <summary>
    /// 示例：用 AWXToolbox 读取一个 AWX 文件并打印其内容。
    /// 用法：AWXInfo FILE [LON LAT]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Only FILE alone, or FILE with both LON and LAT, is accepted; two arguments, for
            // example, print the usage and exit with 1.
            if (args.Length != 1 && args.Length != 3)
            {
                Console.WriteLine("用法：AWXInfo FILE [LON LAT]");
                return 1;
            }
            try
            {
                // Parse errors in LON or LAT and exceptions from the grid look-ups, such as a
                // point outside the grid's bounds, end here as a printed message with exit code 1.
                return Print(args);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        private static int Print(string[] args)
        {
            string fileName = args[0];
            AWXProduct1 p1 = new AWXProduct1();
            AWXProduct3 p3 = new AWXProduct3();
            AWXProduct4_AMV amv = new AWXProduct4_AMV();
            AWXProduct4 p4 = new AWXProduct4();

            // Each reader returns false for a file of another product type, so the chain falls
            // through to the next one.
            if (p1.ReadFile(fileName))
            {
                Console.WriteLine(p1.m_param.description);
                Console.WriteLine("宽 x 高：{0} x {1}", p1.m_head2.width, p1.m_head2.height);
                Console.WriteLine("边界：北 {0} 南 {1} 西 {2} 东 {3}",
                    p1.m_param.latUp, p1.m_param.latDown, p1.m_param.lonLeft, p1.m_param.lonRight);
                Console.WriteLine("像素字节数：{0}", p1.m_byte.Length);
            }
            else if (p3.ReadFile(fileName))
            {
                Console.WriteLine(p3.ToString());
                Console.WriteLine("宽 x 高：{0} x {1}", p3.m_param.width, p3.m_param.height);
                Console.WriteLine("边界：北 {0} 南 {1} 西 {2} 东 {3}",
                    p3.m_param.latUp, p3.m_param.latDown, p3.m_param.lonLeft, p3.m_param.lonRight);
                Console.WriteLine("有效值范围：{0} ~ {1}", p3.m_param.valueMin, p3.m_param.valueMax);
                if (args.Length == 3)
                {
                    // InvariantCulture makes the dot the decimal separator whatever the machine's
                    // locale, so 105.5 parses the same everywhere.
                    float lon = float.Parse(args[1], CultureInfo.InvariantCulture);
                    float lat = float.Parse(args[2], CultureInfo.InvariantCulture);
                    int x, y;
                    p3.GTI(lon, lat, out x, out y);
                    Console.WriteLine("({0},{1})：格点 ({2},{3}) 编码 {4} 值 {5}",
                        lon, lat, x, y, p3.GetIndex(lon, lat), p3.GetValue(lon, lat));
                }
            }
            else if (amv.ReadFile(fileName))
            {
                Console.WriteLine(amv.ToString());
                Console.WriteLine("要素个数：{0}", amv.m_param.elementCount);
                Console.WriteLine("经度 纬度 高度 风向 风速 云顶高度 云顶温度 Qi");
                foreach (AWXProduct4_AMV.ELEMENT_VALUE v in amv.m_elementValue)
                {
                    Console.WriteLine("{0} {1} {2} {3} {4} {5} {6} {7}", v.lon, v.lat, v.level,
                        v.windDirect, v.windSpeed, v.cloudTopHeight, v.cloudTopTemperature, v.Qi);
                }
            }
            else if (p4.ReadHead(fileName))
            {
                Console.WriteLine(p4.ToString());
                Console.WriteLine("要素个数：{0}", p4.m_param.elementCount);
                Console.WriteLine("开始时间：{0:yyyy-MM-dd HH:mm} 结束时间：{1:yyyy-MM-dd HH:mm}",
                    p4.m_param.timeBegin, p4.m_param.timeEnd);
            }
            else
            {
                Console.WriteLine("没有读取器能读取该文件：{0}", fileName);
                return 1;
            }
            return 0;
        }
    }
}
