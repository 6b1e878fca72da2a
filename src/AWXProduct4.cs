using System;
using System.Text;
using System.IO;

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
    /// Reader for type-4 products. It adds the second header and the element count and start/end
    /// times derived from it.
    /// </summary>
    public class AWXProduct4 : AWXBase {
        #region 数据类型定义
        /// <summary>
        /// In-memory copy of the type-4 second header. It has an 8-byte satellite name followed by
        /// sixteen shorts, 40 bytes in all.
        /// </summary>
        public struct HEAD2 {
            public string satName;      // CHAR    sSatName[8];             卫星名称
            public Int16 elementID;     // short   nElementId;              基本要素ID（0L=云型分类；1L=对流系统；2L=云顶亮温）
            public Int16 elementSize;   // short   nElementSize;            基本要素大小（比特值）
            public Int16 countElement;  // short   nElementCount;           基本要素个数
            public Int16 bYear;         // short   nBeginYear;              数据开始时间:年代
            public Int16 bMonth;        // short   nBeginMonth;             数据开始时间:月
            public Int16 bDay;          // short   nBeginDay;               数据开始时间:日
            public Int16 bHour;         // short   nBeginHour;              数据开始时间:小时
            public Int16 bMinute;       // short   nBeginMinute;            数据开始时间:分钟
            public Int16 eYear;         // short   nEndYear;                数据结束时间:年代
            public Int16 eMonth;        // short   nEndMonth;               数据结束时间:月
            public Int16 eDay;          // short   nEndDay;                 数据结束时间:日
            public Int16 eHour;         // short   nEndHour;                数据结束时间:小时
            public Int16 eMinute;       // short   nEndMin;                 数据结束时间:分钟
            public Int16 algorithm;     // short   nAlgorithIndex;          画图算法标志(锋面普通算法/锋面增强算法)
            public Int16 initType;      // short   nIniFieldType;           初始场类型（精细分析/自动内插)
            public Int16 reserved;      // short   nReserved;               保留
        }
        /// <summary>
        /// Values derived from the second header. They are filled only when all three header reads
        /// succeed.
        /// </summary>
        public struct PARAM {
            public int elementCount;
            public DateTime timeBegin, timeEnd;
        }
        #endregion
        #region 字段与属性
        public AWXProduct4.HEAD2 m_head2;
        public AWXProduct4.PARAM m_param;
        bool _isHead2Loaded;
        protected override bool 二级文件头已装载 {
            get { return _isHead2Loaded; }
        }
        #endregion

        #region 构造析构
        public AWXProduct4():base() {
            _isHead2Loaded = false;
        }
        #endregion

        #region 文件操作
        // 读取二级文件头
        protected override bool ReadHead2(string fileName) {
            byte[] b;
            string s;
            Encoding enc;
            BinaryReader fileIn;
            _isHead2Loaded = false;
            // 产品相关：产品种类判断
            if (!一级文件头已装载) return false;
            if (m_head1.typeProduct != 4) return false;
            try {
                enc = Encoding.ASCII;
                using (fileIn = new BinaryReader(File.OpenRead(fileName))) {
                    // The second header is read from offset 40, the fixed size of the first
                    // header, and not from sizeHead1.
                    fileIn.BaseStream.Seek(40, SeekOrigin.Begin);
                    // 卫星名称
                    s = enc.GetString(fileIn.ReadBytes(8));
                    // Only trailing NULs are trimmed here, unlike the other name fields, which are
                    // trimmed at both ends.
                    m_head2.satName = s.TrimEnd('\0');
                    // Every short uses the byte order taken from the first header. For this reason
                    // ReadHead1 must run before this method.
                    b = fileIn.ReadBytes(2);
                    m_head2.elementID = GetInt16(ref b, m_head1.byteOrder);// （0L=云型分类；1L=对流系统；2L=云顶亮温）
                    b = fileIn.ReadBytes(2);
                    m_head2.elementSize = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.countElement = GetInt16(ref b, m_head1.byteOrder);
                    // 数据开始时间
                    b = fileIn.ReadBytes(2);
                    m_head2.bYear = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.bMonth = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.bDay = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.bHour = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.bMinute = GetInt16(ref b, m_head1.byteOrder);
                    // 数据结束时间
                    b = fileIn.ReadBytes(2);
                    m_head2.eYear = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.eMonth = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.eDay = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.eHour = GetInt16(ref b, m_head1.byteOrder);
                    b = fileIn.ReadBytes(2);
                    m_head2.eMinute = GetInt16(ref b, m_head1.byteOrder);
                    // 画图算法标志
                    b = fileIn.ReadBytes(2);
                    m_head2.algorithm = GetInt16(ref b, m_head1.byteOrder);
                    // 初始场类型
                    b = fileIn.ReadBytes(2);
                    m_head2.initType = GetInt16(ref b, m_head1.byteOrder);
                    // 保留
                    b = fileIn.ReadBytes(2);
                    m_head2.reserved = GetInt16(ref b, m_head1.byteOrder);
                    fileIn.Close();
                }
            }
            catch {
                return false;
            }
            _isHead2Loaded = true;
            return true;
        }
        // 读取指定文件的头标识：先读一级，再读二级，最后读扩展头
        public override bool ReadHead(string fileName) {
            bool bHead;
            bool b1 = ReadHead1(fileName);
            bool b2 = ReadHead2(fileName);
            bool b3 = ReadHeadExt(fileName);
            // m_param changes only when every header loaded. Otherwise it keeps its previous
            // values.
            if ((bHead = (b1 && b2 && b3))) {
                try {
                    m_param.elementCount = m_head2.countElement;
                    // The year is used as stored, so it must be a full year in 1 to 9999. A zero
                    // month or day, or any other out-of-range field, makes the DateTime
                    // constructor throw ArgumentOutOfRangeException.
                    m_param.timeBegin = new DateTime(
                        m_head2.bYear,m_head2.bMonth,m_head2.bDay,
                        m_head2.bHour, m_head2.bMinute, 0);
                    m_param.timeEnd = new DateTime(
                        m_head2.eYear, m_head2.eMonth, m_head2.eDay,
                        m_head2.eHour, m_head2.eMinute, 0);
                }
                catch (Exception e) {
                    // The rethrow means an invalid date propagates to the caller instead of
                    // producing a false result. It also resets the exception's stack trace.
                    throw e;
                }
            }
            return bHead;
        }
        #endregion

        #region 数据访问及设置
        #endregion
    }
}
