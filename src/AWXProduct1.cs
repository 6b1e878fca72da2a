/*
 * Reads a satellite cloud image AWX product. ReadFile runs ReadHead and then ReadData on the same
 * path. ReadHead chains the first-level, second-level and extension header reads. When they
 * succeed, it turns the raw second-level integers into PARAM values: degrees, a DateTime, and
 * channel and projection names. ReadHead2 fills HEAD2, plus optional palette and calibration
 * tables, from a fixed sequence of two-byte fields and then marks the header loaded. ReadData
 * needs that flag and uses HEAD2's width and height to read the image block into m_byte, one byte
 * per pixel.
 */
using System;
using System.IO;
using System.Text;

namespace AWXToolbox
{
    /// <summary>
    /// 第一类产品文件（卫星云图）
    /// </summary>
    public class AWXProduct1 : AWXBase
    {
        #region 字段
        /// <summary>
        /// 二级文件头
        /// </summary>
        public HEAD2 m_head2;

        /// <summary>
        /// 参数
        /// </summary>
        public PARAM m_param;

        /// <summary>
        /// 图像数据
        /// </summary>
        public byte[] m_byte;
        #endregion

        #region 构造函数
        /// <summary>
        /// The second-level header flag starts false, so ReadData refuses to run until ReadHead2
        /// has succeeded on this instance.
        /// </summary>
        public AWXProduct1()
        {
            _isHead2Loaded = false;
        }
        #endregion

        #region 属性
        /// <summary>
        /// Backing flag for 二级文件头已装载; only ReadHead2 changes it, clearing it on entry and setting
        /// it after a complete read.
        /// </summary>
        private bool _isHead2Loaded;
        /// <summary>
        /// 二级文件头是否已装载
        /// </summary>
        protected override bool 二级文件头已装载
        {
            get { return _isHead2Loaded; }
        }

        #endregion

        #region 方法
        /// <summary>
        /// Returns true only when all three header reads succeed and the derived PARAM values could
        /// be built; on false, m_head2 and m_param may be partly filled from whatever ran before
        /// the failure.
        /// </summary>
        public override bool ReadHead(String fileName)
        {
            Boolean readOK;

            // The non-short-circuit & runs every read, left to right, even after an earlier one
            // fails; ReadHead2 checks the first-level header flag, so ReadHead1 has to come first
            // in this expression.
            readOK = (ReadHead1(fileName) &
                        ReadHead2(fileName) &
                        ReadHeadExt(fileName));
            if (readOK)
            {
                try
                {
                    // Bounds are stored as hundredths of a degree, and the cast to float before
                    // dividing keeps the fraction, e.g. boundW 7525 gives 75.25 rather than 75.
                    m_param.lonLeft = (float)m_head2.boundW / 100;
                    m_param.lonRight = (float)m_head2.boundE / 100;
                    m_param.latUp = (float)m_head2.boundN / 100;
                    m_param.latDown = (float)m_head2.boundS / 100;

                    m_param.latCenter = (float)m_head2.centerLat / 100;
                    m_param.lonCenter = (float)m_head2.centerLon / 100;

                    // Seconds are fixed at zero; an out-of-range field such as month 0, or day 31
                    // in a 30-day month, makes the DateTime constructor throw, which the catch
                    // below turns into a false result.
                    m_param.fileTime = new DateTime(m_head2.year, m_head2.month, m_head2.day,
                                        m_head2.hour, m_head2.minute, 0);

                    // Unknown channel codes leave channelName null.
                    switch (m_head2.channel)
                    {
                        case (1):
                            m_param.channelName = "红外云图";
                            break;
                        case (2):
                            m_param.channelName = "水汽云图";
                            break;
                        case (3):
                            m_param.channelName = "红外分裂窗云图";
                            break;
                        case (4):
                            m_param.channelName = "可见光云图";
                            break;
                        case (5):
                            m_param.channelName = "中红外云图";
                            break;
                        case (34):
                            m_param.channelName = "沙尘";
                            break;
                        case (25938):
                            m_param.channelName = "可见光(1.25km)云图";
                            break;

                        default:
                            m_param.channelName = null;
                            break;
                    }
                    // Unknown projection codes likewise leave projectionName null.
                    switch (m_head2.projection)
                    {
                        case (0):
                            m_param.projectionName = "未投影";
                            break;
                        case (1):
                            m_param.projectionName = "兰勃托投影";
                            break;
                        case (2):
                            m_param.projectionName = "麦卡托投影";
                            break;
                        case (3):
                            m_param.projectionName = "极射投影";
                            break;
                        case (4):
                            m_param.projectionName = "等经纬度变换";
                            break;
                        default:
                            m_param.projectionName = null;
                            break;
                    }

                    // string.Format writes a null channel or projection name as an empty string,
                    // so unknown codes shorten the description instead of failing; the time is
                    // shown with literal 年/月/日 separators and a 24-hour clock.
                    m_param.description = string.Format("{0}卫星{1}{2} {3}",
                        m_head2.satName, m_param.projectionName, m_param.channelName,
                        m_param.fileTime.ToString("yyyy年MM月dd日 HH:mm"));
                }
                catch
                {
                    // Any exception while deriving PARAM, such as an invalid date, downgrades the
                    // result to false instead of propagating to the caller.
                    readOK = false;
                }
            }

            return (readOK);
        }

        /// <summary>
        /// Reads the second-level header for product type 1 only; returns false without opening the
        /// file if the first-level header is not loaded or names another product type, and returns
        /// false on any I/O or decoding exception, leaving the loaded flag false.
        /// </summary>
        protected override bool ReadHead2(String fileName)
        {
            String eStr;
            Byte[] buffer;
            Encoding eCode;
            BinaryReader br;
            Int32 index;

            // Cleared first so that a failed re-read cannot leave an earlier success still marked
            // as loaded.
            _isHead2Loaded = false;
            if (!一级文件头已装载)
                return false;
            if (m_head1.typeProduct != 1)
            {
                return (false);
            }
            try
            {
                eCode = Encoding.ASCII;

                // FileShare.Read lets other readers open the same file while this header is being
                // parsed.
                using (br = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Reading starts at byte offset 40, and every field after it is positional, so
                    // the order of the reads below must match the file layout exactly.
                    br.BaseStream.Seek(40, SeekOrigin.Begin);

                    // The satellite name is a fixed 8-byte ASCII field; Trim strips NUL padding
                    // from both ends, so a shorter name comes back without its zero bytes.
                    eStr = eCode.GetString(br.ReadBytes(8));
                    m_head2.satName = eStr.Trim(new Char[] { '\0' });

                    buffer = br.ReadBytes(2);
                    // Each field is two bytes decoded with the byte order recorded in the
                    // first-level header, so m_head1.byteOrder must already be set by the
                    // first-level read.
                    m_head2.year = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.month = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.day = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.hour = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.minute = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.channel = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.projection = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.width = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.height = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.leftUpLine = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.leftUpPixel = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.sample = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.boundN = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.boundS = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.boundW = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.boundE = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.centerLat = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.centerLon = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.standard1 = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.standard2 = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.resolutionH = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.resolutionV = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.gridflag = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.gridvalue = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.sizePalette = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.sizeCalibration = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.sizeNavigation = GetInt16(ref buffer, m_head1.byteOrder);

                    buffer = br.ReadBytes(2);
                    m_head2.reserved = GetInt16(ref buffer, m_head1.byteOrder);

                    // Any nonzero palette size reads a fixed 256 bytes per colour component, 768
                    // bytes in total, in R, G, B order; the value of sizePalette itself does not
                    // size these reads.
                    if (m_head2.sizePalette != 0)
                    {
                        m_head2.colorR = br.ReadBytes(256);
                        m_head2.colorG = br.ReadBytes(256);
                        m_head2.colorB = br.ReadBytes(256);
                    }
                    // Calibration entries are two bytes each, so the count is sizeCalibration / 2,
                    // e.g. 2048 bytes gives 1024 entries; an odd size drops the last byte, and a
                    // size of -2 or less makes the allocation throw, which ends in the catch with
                    // false.
                    if (m_head2.sizeCalibration != 0)
                    {
                        m_head2.calibration = new UInt16[m_head2.sizeCalibration / 2];
                        for (index = 0; index < m_head2.calibration.Length; index++)
                        {
                            // Like the header fields, calibration entries follow m_head1.byteOrder.
                            buffer = br.ReadBytes(2);
                            // The signed result is reinterpreted as unsigned, so a raw value of -1
                            // becomes 65535.
                            m_head2.calibration[index] = (UInt16)GetInt16(ref buffer, m_head1.byteOrder);
                        }
                    }
                    br.Close();
                }
            }
            catch
            {
                return (false);
            }

            // Reached only when every read above completed without an exception.
            _isHead2Loaded = true;
            return (true);
        }

        /// <summary>
        /// Loads the image block as one byte per pixel; requires a successful ReadHead2 because the
        /// size and the offset come from both header levels.
        /// </summary>
        public Boolean ReadData(String fileName)
        {
            BinaryReader br;

            if (!二级文件头已装载)
                return false;

            try
            {
                // width and height are Int16 but multiply as int, so 1024 x 1024 gives 1,048,576
                // bytes without overflow; a negative product makes the allocation throw and the
                // method return false.
                m_byte = new Byte[m_head2.width * m_head2.height];

                using (br = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Image data begins after the header records, which are numHead records of
                    // sizeRecord bytes each; for example, 2 records of 1024 bytes put the pixels
                    // at offset 2048.
                    br.BaseStream.Seek(m_head1.numHead * m_head1.sizeRecord, SeekOrigin.Begin);

                    // The preallocated array only supplies the length, because ReadBytes returns a
                    // new array; if the file ends early, that array is shorter than width * height
                    // and is kept without error.
                    m_byte = br.ReadBytes(m_byte.Length);
                }
            }
            catch
            {
                return (false);
            }

            return (true);
        }
        /// <summary>
        /// Runs ReadHead and then ReadData on the same file and returns true only if both succeed;
        /// the data step is skipped when the header step fails.
        /// </summary>
        public Boolean ReadFile(String fileName)
        {
            try
            {
                if (ReadHead(fileName))
                {
                    if (ReadData(fileName))
                        return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return (false);
        }
        #endregion

        #region 结构
        /// <summary>
        /// 二级文件头
        /// </summary>
        public struct HEAD2
        {
            /// <summary>
            /// 卫星名称
            /// </summary>
            public String satName;
            /// <summary>
            /// 区域观测资料产生年
            /// </summary>
            public Int16 year;
            /// <summary>
            /// 区域观测资料产生月
            /// </summary>
            public Int16 month;
            /// <summary>
            /// 区域观测资料产生日
            /// </summary>
            public Int16 day;
            /// <summary>
            /// 时
            /// </summary>
            public Int16 hour;
            /// <summary>
            /// 分
            /// </summary>
            public Int16 minute;
            /// <summary>
            /// 云图响应通道
            /// </summary>
            public Int16 channel;
            /// <summary>
            /// 投影类型
            /// </summary>
            public Int16 projection;
            #region 参考网格信息
            /// <summary>
            /// 参考网格的列
            /// </summary>
            public Int16 width;
            /// <summary>
            /// 参考网格的行
            /// </summary>
            public Int16 height;
            /// <summary>
            /// 左上角的行
            /// </summary>
            public Int16 leftUpLine;
            /// <summary>
            /// 左上角的列
            /// </summary>
            public Int16 leftUpPixel;
            /// <summary>
            /// 抽样个数
            /// </summary>
            public Int16 sample;

            /// <summary>
            /// 经纬度边界：北
            /// </summary>
            public Int16 boundN;
            /// <summary>
            /// 经纬度边界：南
            /// </summary>
            public Int16 boundS;
            /// <summary>
            /// 经纬度边界：西
            /// </summary>
            public Int16 boundW;
            /// <summary>
            /// 经纬度边界：东
            /// </summary>
            public Int16 boundE;
            /// <summary>
            /// 地球中心点的纬度
            /// </summary>
            public Int16 centerLat;
            /// <summary>
            /// 地球中心点的经度
            /// </summary>
            public Int16 centerLon;
            /// <summary>
            /// 标准纬度1
            /// </summary>
            public Int16 standard1;
            /// <summary>
            /// 标准纬度2
            /// </summary>
            public Int16 standard2;
            /// <summary>
            /// 水平分辨率
            /// </summary>
            public Int16 resolutionH;
            /// <summary>
            /// 垂直分辨率
            /// </summary>
            public Int16 resolutionV;
            /// <summary>
            /// 网格标识
            /// </summary>
            public Int16 gridflag;
            /// <summary>
            /// 等纬度(经)线值
            /// </summary>
            public Int16 gridvalue;
            #endregion
            /// <summary>
            /// 色斑表长度
            /// </summary>
            public Int16 sizePalette;
            /// <summary>
            /// 定标表长度
            /// </summary>
            public Int16 sizeCalibration;
            /// <summary>
            /// 导航信息段长度
            /// </summary>
            public Int16 sizeNavigation;
            /// <summary>
            /// 备用
            /// </summary>
            public Int16 reserved;

            /// <summary>
            /// 定标表
            /// </summary>
            public UInt16[] calibration;
            /// <summary>
            /// 色斑表R
            /// </summary>
            public Byte[] colorR;
            /// <summary>
            /// 色斑表G
            /// </summary>
            public Byte[] colorG;
            /// <summary>
            /// 色斑表B
            /// </summary>
            public Byte[] colorB;
        }

        /// <summary>
        /// 参数
        /// </summary>
        public struct PARAM
        {
            /// <summary>
            /// 经度中心
            /// </summary>
            public Single lonCenter;
            /// <summary>
            /// 最左经度
            /// </summary>
            public Single lonLeft;
            /// <summary>
            /// 最右经度
            /// </summary>
            public Single lonRight;
            /// <summary>
            /// 纬度中心
            /// </summary>
            public Single latCenter;
            /// <summary>
            /// 最上纬度
            /// </summary>
            public Single latUp;
            /// <summary>
            /// 最下纬度
            /// </summary>
            public Single latDown;
            /// <summary>
            /// 云图时间
            /// </summary>
            public DateTime fileTime;
            /// <summary>
            /// 通道
            /// </summary>
            public String channelName;
            /// <summary>
            /// 投影方式
            /// </summary>
            public String projectionName;
            /// <summary>
            /// 说明
            /// </summary>
            public String description;
        }
        #endregion
    }
}
