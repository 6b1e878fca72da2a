using System;
using System.Text;
using System.IO;

//
// ============================================================================================
// 气象指导预报产品文件结构
// ============================================================================================
//  一级文件头 + 二级文件头 + 数据域 + 扩展文件头
// --------------------------------------------------------------------------------------------
//  一级文件头 / 二级文件头：基本信息，整数类型采用Intel CPU格式，即低位放在低地址。
//  数据域：完成产品数据信息存储的区域。 
//  扩展文件头：规定有8个信息段，其中前6个信息段分别用于描述"文件名"、"格式版本"、
//  "制作单位"、"卫星名称"、"仪器名称"、"通道特征"字符信息，第七个信息段用作为文件头和数据域
//  的填充段，第八个信息段用于描述"编程单位"和"版权信息"。                                                      
// --------------------------------------------------------------------------------------------
//  一级文件头，固定40个字节，其具体定义如下所示：
//  CHAR    asciiFileName[12] // 文件名称，12个英文字符组成，同名前12个字符（不包括扩展名）
//  short   byteOrder         // 字节顺序，0x1234：依次为高、低位字节；0x3412：依次为低、高位字节
//  short   sizeHead_1        // 一级文件头字节数
//  short   sizeHead_2        // 二级文件头字节数
//  short   sizeFilled        // 填充字段和记录头长度
//  short   sizeRecord        // 最大记录长度，单位：字节
//  short   numHead           // 记录头数量
//  short   numData           // 记录数量
//  short   typeProduct       // 产品种类，1~5
//  short   compressMode      // 压缩方法：0:无压缩，1:游程，2:霍夫曼，3:自适应
//  CHAR    sFormatFlags[8]   // 扩展文件头标识符
//  short   qualityFlags      // 质量标识符
// --------------------------------------------------------------------------------------------
//
// ============================================================================================
// 第4类产品文件名为“射出适应预报产品”，扩展名为“.AWX”，井分为两个部分：一级文件头、数据记录
// ============================================================================================
// 一级文件头：固定为40个字节
//  CHAR    asciiFileName[12] // 文件名称
//  short   byteOrder         // 字节顺序，0x1234：依次为高、低位字节；0x3412：依次为低、高位字节
//  short   sizeHead_1        // 一级文件头字节数
//  short   sizeHead_2        // 二级文件头字节数
//  short   sizeFilled        // 填充字段和记录头长度
//  short   sizeRecord        // 最大记录长度，单位：字节
//  short   numHead           // 记录头数量
//  short   numData           // 记录数量
//  short   typeProduct       // 产品种类，1~5
//  short   compressMode      // 压缩方法：0:无压缩，1:游程，2:霍夫曼，3:自适应
//  CHAR    sFormatFlags[8]   // 扩展文件头标识符
//  short   qualityFlags      // 质量标识符
// --------------------------------------------------------------------------------------------
// 数据记录：二级文件头+填充字段+若干记录（产品数据）
//  二级文件头：   短   卫星名称                  CHAR    sSatName[8];
//                 短   基本要素ID                short   nElementId;（0L=云型分类；1L=对流系统；2L=云顶亮温）
//                 短   基本要素大小（比特值）     short   nElementSize;
//                 短   基本要素个数               short   nElementCount;
//                 短   数据开始时间:年代          short   nBeginYear;
//                 短   数据开始时间:月            short   nBeginMonth;
//                 短   数据开始时间:日            short   nBeginDay;
//                 短   数据开始时间:小时          short   nBeginHour;
//                 短   数据开始时间:分钟          short   nBeginMinute;
//                 短   数据结束时间:年代          short   nEndYear;
//                 短   数据结束时间:月            short   nEndMonth;
//                 短   数据结束时间:日            short   nEndDay;
//                 短   数据结束时间:小时          short   nEndHour;
//                 短   数据结束时间:分钟          short   nEndMin;
//                 短   画图算法标志               short   nAlgorithIndex; (锋面普通算法/锋面增强算法)
//                 短   初始场类型                 short   nIniFieldType;  （精细分析/自动内插)
//                 短   保留                       short   nReserved;
//  -------------------------------------------------------------------------------------------
//  数据记录：   短   记录头                      short   head
//               短   XY（比特值）                Short   sXYNum
//               CHAR  数据                       CHAR    数据()
//               短   游程长度（字节）            Short   nRunLen
//               字节  游程数据                   BYTE    a[]
// --------------------------------------------------------------------------------------------
namespace AWXToolbox {
    /// <summary>
    /// Base for readers of AWX product files. Subclasses add the second header, whose layout
    /// depends on the product type, and define the order in which ReadHead loads the headers.
    /// </summary>
    public abstract class AWXBase {
        #region 基本文件头
        /// <summary>
        /// In-memory copy of the fixed 40-byte first header. The string fields hold the ASCII bytes
        /// with NUL characters trimmed from both ends.
        /// </summary>
        public struct HEAD1 {
            public string fileName;         // CHAR    asciiFileName[12]         文件名称
            public short byteOrder;         // short   byteOrder                 字节顺序，0x1234：依次为高、低位字节；0x3412：依次为低、高位字节
            public short sizeHead1;         // short   sizeHead_1                一级文件头字节数
            public short sizeHead2;         // short   sizeHead_2                二级文件头字节数
            public short sizeFilled;        // short   sizeFilled                填充字段和记录头长度
            public short sizeRecord;        // short   sizeRecord                最大记录长度，单位：字节
            public short numHead;           // short   numHead                   记录头数量
            public short numData;           // short   numData                   记录数量
            public short typeProduct;       // short   typeProduct               产品种类，1~5
            public short compressMode;      // short   compressMode              压缩方法：0:无压缩，1:游程，2:霍夫曼，3:自适应
            public string formatFlag;       // CHAR    sFormatFlags[8]           扩展文件头标识符
            public short qualityFlag;       // short   qualityFlags              质量标识符
        }
        /// <summary>
        /// Extension header fields, read as fixed-width ASCII blocks totalling 128 bytes: 64 for
        /// the file name, 16 for the satellite name and 8 for each of the others.
        /// </summary>
        public struct HEADExt {
            public string fileName;         // CHAR    szFileName[64]            填充文件名
            public string formatVersion;    // CHAR    szFormatVersion[8]        备用或为填充，可填入格式版本
            public string manufacturer;     // CHAR    szManufacturer[8]         填充为制作单位名
            public string satelliteName;    // CHAR    szSatelliteName[16]       填充为卫星名
            public string instrumentName;   // CHAR    szInstrumentName[8]       填充为仪器名
            public string channelCount;     // CHAR    szChannelCount[8]         填充为通道个数
            public string programVersion;   // CHAR    szProgramVersion[8]       备用或为填充，可填入编程单位
            public string copyright;        // CHAR    szCopyright[8]            备用或为填充，可填入版权信息
            public string sizeFilled;       // CHAR    szFilled[8]               填充域
            // 其他各类型为文本，可填充制作时需要的信息，如有效范围等。
        }
        /// <summary>
        /// These flags are set only after a read completes without an exception. They are never
        /// cleared, so a failed re-read leaves the earlier flag and data in place.
        /// </summary>
        private bool _isHead1Loaded, _isHeadExtLoaded;
        // 导入一级头/二级头/扩展头等信息
        public HEAD1 m_head1;
        public HEADExt m_headExt;
        protected bool 一级文件头已装载 {
            get { return _isHead1Loaded; }
        }
        protected bool 扩展文件头已加载 {
            get { return _isHeadExtLoaded; }
        }
        /// <summary>
        /// Each subclass tracks whether its own second header has loaded. The base class cannot
        /// know that layout.
        /// </summary>
        protected abstract bool 二级文件头已装载 { get; }
        #endregion

        #region 构造析构
        public AWXBase() {
            _isHead1Loaded = false;
            _isHeadExtLoaded = false;
        }
        #endregion

        #region 文件常用操作
        public override string ToString() {
            return string.Format("{0}文件，第{1}类数据", m_head1.fileName, m_head1.typeProduct);
        }
        // 读取一级文件头
        protected bool ReadHead1(string fileName) {
            _isHead1Loaded = false;
            try {
                string s; 
                byte[] b;
                Encoding enc = Encoding.ASCII;
                using (BinaryReader fileIn = new BinaryReader(File.OpenRead(fileName))) {
                    // 读入一级文件头
                    s = enc.GetString(fileIn.ReadBytes(12));        // 文件名
                    m_head1.fileName = s.Trim('\0');
                    // byteOrder is read with BinaryReader's little-endian ReadInt16, before the
                    // file's byte order is known. Its raw value then selects the decoding of every
                    // later short.
                    m_head1.byteOrder = fileIn.ReadInt16();         // 字节顺序
                    // 其余都不是默认的intel压缩格式，采用固定格式进行处理
                    // short   sizeHead_1                一级文件头字节数
                    b = fileIn.ReadBytes(2);                         
                    // GetInt16 treats byteOrder 0 as little-endian and any other value as
                    // big-endian. If the field is truncated, ReadBytes returns fewer than 2 bytes,
                    // GetInt16 throws, and the catch turns this into false.
                    m_head1.sizeHead1 = GetInt16(ref b, m_head1.byteOrder);
                    // short   sizeHead_2                二级文件头字节数
                    b = fileIn.ReadBytes(2);
                    m_head1.sizeHead2 = GetInt16(ref b, m_head1.byteOrder);
                    // short   sizeFilled                填充字段和记录头长度
                    b = fileIn.ReadBytes(2);
                    m_head1.sizeFilled = GetInt16(ref b, m_head1.byteOrder);
                    // short   sizeRecord                最大记录长度，单位：字节
                    b = fileIn.ReadBytes(2);
                    m_head1.sizeRecord = GetInt16(ref b, m_head1.byteOrder);
                    // short   numHead                   记录头数量
                    b = fileIn.ReadBytes(2);
                    m_head1.numHead = GetInt16(ref b, m_head1.byteOrder);
                    // short   numData                   记录数量
                    b = fileIn.ReadBytes(2);
                    m_head1.numData = GetInt16(ref b, m_head1.byteOrder);
                    // short   typeProduct               产品种类，1~5
                    b = fileIn.ReadBytes(2);
                    m_head1.typeProduct = GetInt16(ref b, m_head1.byteOrder);
                    // short   compressMode              压缩方法：0:无压缩，1:游程，2:霍夫曼，3:自适应
                    b = fileIn.ReadBytes(2);
                    m_head1.compressMode = GetInt16(ref b, m_head1.byteOrder);
                    // CHAR    sFormatFlags[8]           扩展文件头标识符
                    s = enc.GetString(fileIn.ReadBytes(8)); 
                    m_head1.formatFlag = s.Trim('\0');
                    // short   qualityFlags              质量标识符
                    b = fileIn.ReadBytes(2);
                    m_head1.qualityFlag = GetInt16(ref b, m_head1.byteOrder);
                    fileIn.Close();
                }
            }
            catch {
                return false;
            }
            _isHead1Loaded = true;
            return true;
        }
        // 读取扩展文件头
        protected bool ReadHeadExt(string fileName) {
            string s;
            Encoding enc;
            BinaryReader fileIn;
            _isHeadExtLoaded = false;
            if (!一级文件头已装载) return false;
            try {
                enc = Encoding.ASCII;
                using (fileIn = new BinaryReader(File.OpenRead(fileName))) {
                    // The start offset is sizeHead1 + sizeHead2 + sizeFilled. For example, 40 + 40
                    // + 0 gives offset 80. Values that are negative or too large either make Seek
                    // throw or leave ReadBytes short, and either way the method returns false.
                    fileIn.BaseStream.Seek(m_head1.sizeHead1 + m_head1.sizeHead2 + m_head1.sizeFilled, SeekOrigin.Begin);
                    //填充文件名
                    s = enc.GetString(fileIn.ReadBytes(64));
                    m_headExt.fileName = s.Trim('\0');
                    // 备用或为填充，可填入格式版本
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.formatVersion = s.Trim('\0');
                    // 填充为制作单位名
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.manufacturer = s.Trim('\0');
                    // 填充为卫星名
                    s = enc.GetString(fileIn.ReadBytes(16));
                    m_headExt.satelliteName = s.Trim('\0');
                    // 填充为仪器名
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.instrumentName = s.Trim('\0');
                    // 填充为通道个数
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.channelCount = s.Trim('\0');
                    // 备用或为填充，可填入编程单位
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.programVersion = s.Trim('\0');
                    // 备用或为填充，可填入版权信息
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.copyright = s.Trim('\0');
                    // 填充域
                    s = enc.GetString(fileIn.ReadBytes(8));
                    m_headExt.sizeFilled = s.Trim('\0');
                    fileIn.Close();
                }
            }
            catch {
                return false;
            }
            _isHeadExtLoaded = true;
            return true;
        }
        #endregion

        #region 订正的类型转换
        // 采用指定的字节序读取Int16类型数据
        protected Int16 GetInt16(ref byte[] bytes, int byteOrder) {
            int val;
            // Any length other than 2, including the shorter array that ReadBytes returns at end
            // of file, is rejected with an exception.
            if (bytes == null || bytes.Length != 2)
                throw new Exception("数据源错误！");
            if (byteOrder == 0) {
                val = Convert.ToInt32(bytes[0]) + Convert.ToInt32(bytes[1]) * 256;
            }
            else {
                val = Convert.ToInt32(bytes[1]) + Convert.ToInt32(bytes[0]) * 256;
            }
            // Applies two's-complement sign. For example, 0xFFFF = 65535 becomes -1, which keeps
            // Convert.ToInt16 from overflowing.
            if (val > 32767) val -= 65536;
            return Convert.ToInt16(val);
        }
        // 采用指定的字节序读取Int32类型数据
        protected Int32 GetInt32(ref byte[] bytes, int byteOrder) {
            // The value is accumulated in a long because the unsigned sum can reach 4294967295,
            // which exceeds Int32.
            long val;
            if (bytes == null || bytes.Length != 4)
                throw new Exception("数据源错误！");
            if (byteOrder == 0) {
                val =
                    Convert.ToInt64(bytes[0]) +
                    Convert.ToInt64(bytes[1]) * 256L +
                    Convert.ToInt64(bytes[2]) * 256L * 256L +
                    Convert.ToInt64(bytes[3]) * 256L * 256L * 256L;
            }
            else {
                val =
                    Convert.ToInt64(bytes[3]) +
                    Convert.ToInt64(bytes[2]) * 256L +
                    Convert.ToInt64(bytes[1]) * 256L * 256L +
                    Convert.ToInt64(bytes[0]) * 256L * 256L * 256L;
            }
            // For example, 0xFFFFFFFF = 4294967295 becomes -1 before the narrowing conversion.
            if (val > 2147483647L) val -= 4294967296L;
            return Convert.ToInt32(val);
        }
        #endregion

        #region 声明中定义的功能函数
        // 得到二级文件头·读入文件的一般头信息
        protected abstract bool ReadHead2(string fileName);
        // 读取指定文件的头标识：先读一级，再读二级，最后读扩展头
        public abstract bool ReadHead(string fileName);
        #endregion
    }
}
