/*
 * Reads a type-3 AWX product file into memory and converts between geographic coordinates and grid
 * cells. ReadFile runs ReadHead and then ReadData. ReadHead loads the headers, including the HEAD2
 * block via ReadHead2, then derives PARAM: the valid value range, corner bounds, grid steps and
 * times. ReadData uses HEAD2 and PARAM to size and fill the raw-code array m_index and the
 * scaled-value array m_value. GetIndex and GetValue look up a cell by (x, y), or by
 * longitude/latitude, which GTI maps to a cell; ITG does the reverse. The 二级文件头已装载 flag is set
 * only by a successful ReadHead2 and gates ReadData and the label methods used by ToString.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace AWXToolbox
{
    /// <summary>
    /// PARAM and both data arrays are public fields that each read overwrites in place, so a reused
    /// instance holds the most recent file's values.
    /// </summary>
    public class AWXProduct3 : AWXBase
    {
        /// <summary>
        /// Second-level header fields as stored in the file, filled by ReadHead2 in the order the
        /// struct declares them.
        /// </summary>
        public AWXProduct3.HEAD2 m_head2;
        /// <summary>
        /// Values derived from m_head2 by ReadHead. The grid and coordinate methods read their
        /// geometry and valid range from here, not from m_head2.
        /// </summary>
        public AWXProduct3.PARAM m_param;

        /// <summary>
        /// Raw stored code of each cell, in row-major order with width columns: cell (x, y) is at x
        /// + y * width, and row 0 is the latUp edge.
        /// </summary>
        public int[] m_index;
        /// <summary>
        /// Physical value for the same cell as m_index, produced by IndexToValue. The value -999
        /// marks a cell whose code equals the land, cloud, water or ice value.
        /// </summary>
        public float[] m_value;

        /// <summary>
        /// Set true only at the end of a ReadHead2 that read every field, and reset to false at the
        /// start of each ReadHead2.
        /// </summary>
        private bool _isHead2Loaded;
        protected override bool 二级文件头已装载
        {
            get { return _isHead2Loaded; }
        }

        /// <summary>
        /// A new instance reports no second-level header, so ReadData and the label methods refuse
        /// to use the zeroed m_head2 until a header has been read.
        /// </summary>
        public AWXProduct3()
        {
            _isHead2Loaded = false;   
        }

        /// <summary>
        /// Mirrors the on-disk layout: an 8-byte name followed by 36 two-byte integers, all decoded
        /// with the byte order recorded in m_head1.
        /// </summary>
        public struct HEAD2
        {
            public string satName;
            public short elementID;
            public short elementSize;
            public short valueBase;
            public short valueRate;
            public short timeRange;
            public short bYear;
            public short bMonth;
            public short bDay;
            public short bHour;
            public short bMinute;
            public short eYear;
            public short eMonth;
            public short eDay;
            public short eHour;
            public short eMinute;
            /// <summary>
            /// Corner coordinates are stored in hundredths of a degree; ReadHead divides them by
            /// 100, so 7000 becomes 70.0.
            /// </summary>
            public short latLeftUp;
            public short lonLeftUp;
            public short latRightDown;
            public short lonRightDown;
            public short gridUnit;
            /// <summary>
            /// Grid spacing is also stored in hundredths of a degree; ReadHead multiplies it by
            /// 0.01.
            /// </summary>
            public short gridSpaceH;
            public short gridSpaceV;
            public short gridCountH;
            public short gridCountV;
            public short landFlag;
            public short landValue;
            public short cloudFlag;
            public short cloudValue;
            public short waterFlag;
            public short waterValue;
            public short iceFlag;
            public short iceValue;
            public short flagQuality;
            /// <summary>
            /// qualityUp and qualityDown bound the valid stored codes in either order; ReadHead
            /// takes their min and max before scaling.
            /// </summary>
            public short qualityUp;
            public short qualityDown;
            public short reserved;
        }

        /// <summary>
        /// Floating-point form of the grid geometry, valid value range and times, built from HEAD2
        /// by ReadHead.
        /// </summary>
        public struct PARAM
        {
            public float valueMin;
            public float valueMax;
            public float lonLeft;
            public float lonRight;
            /// <summary>
            /// Longitude step per column. It is positive, so x grows eastward from lonLeft.
            /// </summary>
            public float lonInv;
            public float latUp;
            public float latDown;
            /// <summary>
            /// Latitude step per row. It is negative, so y grows southward from latUp.
            /// </summary>
            public float latInv;
            public int width;
            public int height;
            public DateTime timeBegin;
            public DateTime timeEnd;
        }

        /// <summary>
        /// Reads all three headers and fills m_param only if each read succeeds. The three reads
        /// are separate statements, so all of them run even when an earlier one fails, and each
        /// opens the file itself.
        /// </summary>
        public override bool ReadHead( string fileName )
        {
            bool head1Loaded = ReadHead1(fileName);
            bool head2Loaded = ReadHead2(fileName);
            bool headExtLoaded = ReadHeadExt(fileName);

            if ( head1Loaded && head2Loaded && headExtLoaded )
            { 
                // Any exception here, such as the DateTime constructor rejecting a month of 0 or
                // 13, is rethrown. For out-of-range header times ReadHead therefore throws instead
                // of returning false.
                try
                {
                    //填充经纬度转换参数对象
                    this.m_param.valueMin = Math.Min(
                        m_head2.qualityDown, m_head2.qualityUp );
                    this.m_param.valueMax = Math.Max(
                        m_head2.qualityDown, m_head2.qualityUp );
                    // Uses the same scaling as IndexToValue: with qualityDown 0, qualityUp 250,
                    // valueBase 100 and valueRate 10, valueMin is (0 + 100) / 10 = 10 and valueMax
                    // is (250 + 100) / 10 = 35. The division is in float, so a valueRate of 0
                    // yields infinity or NaN rather than an exception.
                    this.m_param.valueMin = (this.m_param.valueMin + m_head2.valueBase) / m_head2.valueRate;
                    this.m_param.valueMax = (this.m_param.valueMax + m_head2.valueBase) / m_head2.valueRate;

                    // A stored lonLeftUp of 7350 gives a lonLeft of 73.5.
                    this.m_param.lonLeft = m_head2.lonLeftUp / 100.0F;
                    this.m_param.lonRight = m_head2.lonRightDown / 100.0F;
                    this.m_param.latUp = m_head2.latLeftUp / 100.0F;
                    this.m_param.latDown = m_head2.latRightDown / 100.0F;
                    this.m_param.lonInv = 0.01F * m_head2.gridSpaceH;
                    // Negated because rows run from latUp toward latDown: with gridSpaceV 5,
                    // latInv is -0.05 and row 2 lies at latUp - 0.1.
                    this.m_param.latInv = -0.01F * m_head2.gridSpaceV;
                    this.m_param.width = m_head2.gridCountH;
                    this.m_param.height = m_head2.gridCountV;
                    // Seconds are fixed at zero, so the begin and end times carry minute precision
                    // only.
                    this.m_param.timeBegin = new DateTime(
                        (int)m_head2.bYear, (int)m_head2.bMonth, (int)m_head2.bDay,
                        (int)m_head2.bHour, (int)m_head2.bMinute, 0);
                    this.m_param.timeEnd = new DateTime(
                        (int)m_head2.eYear, (int)m_head2.eMonth, (int)m_head2.eDay,
                        (int)m_head2.eHour, (int)m_head2.eMinute, 0);
                }
                catch ( Exception err )
                {
                    throw err;
                }

                return true;
            }
            else
            {
                // On failure m_param is left untouched and keeps whatever an earlier read stored.
                return false;
            }
        }

        /// <summary>
        /// Decodes the grid into m_index and m_value and returns false for an unsupported element
        /// size or any read error. It only checks that HEAD2 is loaded. The grid size comes from
        /// m_param, which only ReadHead fills, so ReadHead must run first.
        /// </summary>
        public bool ReadData( string fileName )
        {
            if (!this.二级文件头已装载)
            {
                return false;
            }

            BinaryReader br;
            int index;
            byte[] byteTemp;

            try
            {
                // Both arrays are reallocated on every call with width * height entries. With a
                // default m_param (width 0) they are empty and the loops below do nothing.
                m_index = new int[m_param.width * m_param.height];
                m_value = new float[m_param.width * m_param.height];
                // Loads the whole file into memory; the using block below disposes the reader
                // together with its memory stream.
                br = new BinaryReader( new MemoryStream( File.ReadAllBytes(fileName) ) );

                using ( br )
                {
                    // Cell data starts right after numHead records of sizeRecord bytes each. For
                    // example, 2 records of 1800 bytes put the first cell at offset 3600.
                    br.BaseStream.Seek( m_head1.numHead * m_head1.sizeRecord, SeekOrigin.Begin );

                    // elementSize is the byte width of one stored cell. Only 1, 2 and 4 are
                    // decoded; any other size returns false, with the arrays allocated but not
                    // filled.
                    switch (m_head2.elementSize)
                    {
                        case 1:
                            for ( index = 0; index < m_param.width * m_param.height; index++ )
                            {
                                // Single-byte cells are read as unsigned, so codes run from 0 to
                                // 255 and byte order does not apply.
                                m_index[index] = br.ReadByte();
                                m_value[index] = IndexToValue(m_index[index]);
                            }
                            break;
                        case 2:
                            for ( index = 0; index < m_param.width * m_param.height; index++ )
                            {
                                // Multi-byte cells are converted using the byte order from
                                // m_head1, the same way the header fields are.
                                byteTemp = br.ReadBytes(2);
                                m_index[index] = GetInt16( ref byteTemp, m_head1.byteOrder );
                                m_value[index] = IndexToValue(m_index[index]);
                            }
                            break;
                        case 4:
                            for ( index = 0; index < m_param.width * m_param.height; index++ )
                            {
                                byteTemp = br.ReadBytes(4);
                                m_index[index] = GetInt32( ref byteTemp, m_head1.byteOrder );
                                m_value[index] = IndexToValue(m_index[index]);
                            }
                            break;
                        default:
                            return false;
                    }
                }
            }
            catch
            {
                // Exceptions from any step above end up here, for example ReadByte reading past
                // the end of the stream. In that case the arrays may be partly filled.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs ReadHead and then ReadData, returning true only when both succeed. A false from
        /// ReadHead skips ReadData. Exceptions from ReadHead, such as those for invalid header
        /// times, reach the caller.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            try
            {
                if ( ReadHead(fileName) )
                {
                    if ( ReadData(fileName) )
                    {
                        return true;
                    }
                }
            }
            catch ( Exception err )
            {
                throw err;
            }

            return false;
        }

        /// <summary>
        /// Maps a geographic point to its cell with GTI and returns the raw code stored there. GTI
        /// throws when the point or its cell lies outside the grid.
        /// </summary>
        public int GetIndex(float lon, float lat)
        {
            try
            {
                int x, y;
                this.GTI(lon, lat, out x, out y);
                return this.GetIndex(x, y);
            }
            catch ( Exception err )
            {
                throw err;
            }
        }

        /// <summary>
        /// Follows the same path as the longitude/latitude GetIndex but returns the scaled value.
        /// The valid-range check is done by GetValue(int, int).
        /// </summary>
        public float GetValue(float lon, float lat)
        {
            try
            {
                int x, y;
                this.GTI(lon, lat, out x, out y);
                return GetValue(x, y);
            }
            catch ( Exception err )
            {
                throw err;
            }
        }

        /// <summary>
        /// Row-major lookup: with width 100, cell (3, 2) is element 203. The only bound applied is
        /// the array length, and any failed access is rethrown as an Exception that names the cell
        /// and the grid size.
        /// </summary>
        public int GetIndex(int x, int y)
        {
            try
            {
                return m_index[ x + y * m_param.width ];
            }
            catch
            {
                throw new Exception( String.Format(
                    "数组读取异常！({0},{1}) / ({2},{3})", x, y, m_param.width, m_param.height) );
            }
        }

        /// <summary>
        /// Returns the scaled value of a cell, or -999 when that value lies outside [valueMin,
        /// valueMax]. With a range of 10 to 35, a stored 40.0 reads as -999. Cells already set to
        /// -999 by IndexToValue return -999 either way.
        /// </summary>
        public float GetValue(int x, int y)
        {
            float ret;

            try
            {
                ret = m_value[ x + y * m_param.width ];
            }
            catch
            {
                throw new Exception(String.Format(
                    "数组读取异常！({0},{1}) / ({2},{3})", x, y, m_param.width, m_param.height) );
            }

            if ( ret < m_param.valueMin || ret > m_param.valueMax )
            {
                ret = -999.0F;
            }

            return ret;
        }

        /// <summary>
        /// Gives the longitude and latitude of a cell's grid point, the inverse of GTI without
        /// truncation. The cell must lie inside the grid and the computed point inside the corner
        /// bounds; either failure throws.
        /// </summary>
        public void ITG(int x, int y, out float lon, out float lat)
        {
            if ( !(x >= 0 && x < m_param.width && y >= 0 && y < m_param.height) )
            {
                throw new Exception(String.Format(
                    "数组下标越界！({0},{1}) / ({2},{3})", x, y, m_param.width, m_param.height) );
            }

            // Example: lonLeft 70, lonInv 0.05 and x 4 give 70.2; latUp 60, latInv -0.05 and y 4
            // give 59.8.
            lon = m_param.lonLeft + x * m_param.lonInv;
            lat = m_param.latUp + y * m_param.latInv;

            // Catches cells that lie inside the array but whose computed point falls past the
            // stored far corner, when width or height times the step exceeds the corner span.
            if ( lon < m_param.lonLeft || lon > m_param.lonRight ||
                lat < m_param.latDown || lat > m_param.latUp )
            {
                throw new Exception( String.Format(
                    "经纬度范围越界！({0},{1}) / ([{2},{3}],[{4},{5}])",
                    lon, lat, m_param.lonLeft, m_param.lonRight, m_param.latUp, m_param.latDown ) );
            }
        }

        /// <summary>
        /// Maps a point to the cell that contains it. The point must first lie within the corner
        /// bounds, inclusive. Its offset from the upper-left corner is then divided by the signed
        /// steps and truncated toward zero.
        /// </summary>
        public void GTI(float lon, float lat, out int x, out int y)
        {
            if ( lon < m_param.lonLeft || lon > m_param.lonRight ||
                lat < m_param.latDown || lat > m_param.latUp )
            {
                throw new Exception( String.Format(
                    "经纬度范围越界！({0},{1}) / ([{2},{3}],[{4},{5}])",
                    lon, lat, m_param.lonLeft, m_param.lonRight, m_param.latUp, m_param.latDown ) );
            }

            // Example: lonLeft 70, lonInv 0.05 and lon 70.12 give 0.12 / 0.05 = 2.4, so x = 2.
            // latUp 60, latInv -0.05 and lat 59.9 give -0.1 / -0.05 = 2, so y = 2. After the
            // bounds check both quotients are non-negative, so truncation acts as floor. Float
            // rounding can place a point lying exactly on a grid line into the previous cell.
            x = (int)((lon - m_param.lonLeft) / m_param.lonInv);
            y = (int)((lat - m_param.latUp) / m_param.latInv);

            // A point on the far edge can still give x equal to width, or y equal to height, when
            // the corner span covers width or height full steps. This check turns that case into
            // an exception.
            if ( !(x >= 0 && x < m_param.width && y >= 0 && y < m_param.height) )
            {
                throw new Exception(String.Format(
                    "数组下标越界！({0},{1}) / ({2},{3})", x, y, m_param.width, m_param.height) );
            }
        }

        /// <summary>
        /// Builds a display title from the satellite name, a fixed label, the product label, the
        /// begin time in the current culture's full date/short time format ("f") and the time-range
        /// label. A time range of 0 adds nothing at the end.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                "{0}卫星{1}{2}{3}",
                m_head2.satName,
                GetProductTypeString(),
                m_param.timeBegin.ToString("f"),
                GetTimeRangString()
            );
        }

        /// <summary>
        /// Reads the second-level header starting at byte 40 and sets the loaded flag on success.
        /// It requires the first-level header to be loaded and the product type to be 3. Otherwise,
        /// or on any read error, it returns false and the flag stays false.
        /// </summary>
        protected override bool ReadHead2(string fileName)
        {
            // Cleared first so that any early return or exception leaves 二级文件头已装载 false, even
            // after an earlier successful read.
            this._isHead2Loaded = false;
            if ( !this.一级文件头已装载 )
            {
                return false;
            }

            if ( m_head1.typeProduct != 3 )
            {
                return false;
            }

            Encoding enc;
            string strTemp;
            BinaryReader br;
            byte[] byteTemp;

            try
            {
                enc = Encoding.ASCII;
                // Opens the file independently of ReadData; the using block closes it.
                br = new BinaryReader( File.OpenRead(fileName) );

                using ( br )
                {
                    br.BaseStream.Seek( 40, SeekOrigin.Begin );
                    // The name is 8 ASCII bytes padded with NUL characters. Trim removes the NULs
                    // from both ends but keeps other padding, such as spaces.
                    strTemp = enc.GetString( br.ReadBytes(8) );
                    this.m_head2.satName = strTemp.Trim( new char[] { '\0' } );
                    // The next 36 fields are read two bytes each, in the order HEAD2 declares
                    // them, covering bytes 48 to 119.
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.elementID = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.elementSize = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.valueBase = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.valueRate = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.timeRange = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.bYear = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.bMonth = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.bDay = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.bHour = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.bMinute = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.eYear = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.eMonth = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.eDay = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.eHour = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.eMinute = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.latLeftUp = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.lonLeftUp = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.latRightDown = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.lonRightDown = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.gridUnit = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.gridSpaceH = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.gridSpaceV = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.gridCountH = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.gridCountV = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.landFlag = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.landValue = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.cloudFlag = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.cloudValue = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.waterFlag = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.waterValue = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.iceFlag = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.iceValue = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.flagQuality = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.qualityUp = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.qualityDown = GetInt16( ref byteTemp, m_head1.byteOrder );
                    byteTemp = br.ReadBytes( 2 );
                    m_head2.reserved = GetInt16( ref byteTemp, m_head1.byteOrder );

                    br.Close();
                }
            
            }
            catch
            {
                return false;
            }

            // Reached only if every field was read without an exception. After a failed read,
            // m_head2 may hold a mix of new and old values while the flag stays false.
            this._isHead2Loaded = true;
            return true;
        }

        /// <summary>
        /// Maps timeRange to a display label: 0 gives an empty string and 1 to 10 give the
        /// averaging or accumulation labels. Any other code, or a call before HEAD2 is loaded,
        /// gives the unknown-range label.
        /// </summary>
        protected string GetTimeRangString()
        {
            string strRet = "未知的时间范围";
            if ( this.二级文件头已装载 )
            {
                switch (m_head2.timeRange)
                {
                    case 0:
                        strRet = "";
                        break;
                    case 1:
                        strRet = "日平均";
                        break;
                    case 2:
                        strRet = "候平均";
                        break;
                    case 3:
                        strRet = "旬平均";
                        break;
                    case 4:
                        strRet = "月平均";
                        break;
                    case 5:
                        strRet = "年平均";
                        break;
                    case 6:
                        strRet = "日累积";
                        break;
                    case 7:
                        strRet = "候累积";
                        break;
                    case 8:
                        strRet = "旬累积";
                        break;
                    case 9:
                        strRet = "月累积";
                        break;
                    case 10:
                        strRet = "年累积";
                        break;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Maps elementID to a product label, which includes a unit for some products. Codes with
        /// no case, such as 25 or 38, and any call before HEAD2 is loaded return the
        /// unknown-product label.
        /// </summary>
        public string GetProductTypeString()
        {
            string strRet = "未知的产品类型";
            if ( this.二级文件头已装载 )
            {
                switch (m_head2.elementID)
                {
                    case 1:
                        strRet = "海温(K)";
                        break;
                    case 2:
                        strRet = "海冰分布";
                        break;
                    case 3:
                        strRet = "海冰密度";
                        break;
                    case 4:
                        strRet = "射出长波辐射(W/m2)";
                        break;
                    case 5:
                        strRet = "归一化植被指数";
                        break;
                    case 6:
                        strRet = "比值植被指数";
                        break;
                    case 7:
                        strRet = "积雪分布";
                        break;
                    case 8:
                        strRet = "土壤湿度(kg/m3)";
                        break;
                    case 9:
                        strRet = "日照(小时)";
                        break;
                    case 10:
                        strRet = "云顶高度(hPa)";
                        break;
                    case 11:
                        strRet = "云顶温度(K)";
                        break;
                    case 12:
                        strRet = "低云云量";
                        break;
                    case 13:
                        strRet = "高云云量";
                        break;
                    case 14:
                        strRet = "降水指数(mm/1hour)";
                        break;
                    case 15:
                        strRet = "降水指数(mm/6hour)";
                        break;
                    case 16:
                        strRet = "降水指数(mm/12hour)";
                        break;
                    case 17:
                        strRet = "降水指数(mm/24hour)";
                        break;
                    case 18:
                        strRet = "对流层上部相对湿度";
                        break;
                    case 19:
                        strRet = "相当黑体亮温(K)";
                        break;
                    case 20:
                        strRet = "云总量";
                        break;
                    case 21:
                        strRet = "云分类";
                        break;
                    case 22:
                        strRet = "降水估计(mm/6hour)";
                        break;
                    case 23:
                        strRet = "降水估计(mm/24hour)";
                        break;
                    case 24:
                        strRet = "晴空大气可降水(mm)";
                        break;
                    case 26:
                        strRet = "地面入射太阳辐射(W/m2)";
                        break;
                    case 27:
                        strRet = "降水估计(mm/hour)";
                        break;
                    case 31:
                        strRet = "云区湿度廓线1000hPa相对湿度";
                        break;
                    case 32:
                        strRet = "云区湿度廓线925hPa相对湿度";
                        break;
                    case 33:
                        strRet = "云区湿度廓线850hPa相对湿度";
                        break;
                    case 34:
                        strRet = "云区湿度廓线700hPa相对湿度";
                        break;
                    case 35:
                        strRet = "云区湿度廓线500hPa相对湿度";
                        break;
                    case 36:
                        strRet = "云区湿度廓线400hPa相对湿度";
                        break;
                    case 37:
                        strRet = "云区湿度廓线300hPa相对湿度";
                        break;
                    case 101:
                        strRet = "气象卫星环境监测晴空数据集一、二、四通道";
                        break;
                    case 201:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 202:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 203:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 204:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 205:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 206:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 207:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 208:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 209:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 210:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 211:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 212:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 213:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 214:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 215:
                        strRet = "TOVS 1000 hPa温度(K)";
                        break;
                    case 301:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 302:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 303:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 304:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 305:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 306:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 307:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 308:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 309:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 310:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 311:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 312:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 313:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 314:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 315:
                        strRet = "TOVS 1000 hPa厚度(m)";
                        break;
                    case 401:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 402:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 403:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 404:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 405:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 406:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 407:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 408:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 409:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 410:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 411:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 412:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 413:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 414:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 415:
                        strRet = "TOVS 1000 hPa露点温度(K)";
                        break;
                    case 501:
                        strRet = "TOVS大气稳定度指数";
                        break;
                    case 502:
                        strRet = "TOVS晴空大气柱水汽总含量(mm)";
                        break;
                    case 503:
                        strRet = "TOVS大气柱臭氧总含量(Db)";
                        break;
                    case 504:
                        strRet = "TOVS射出长波辐射(W/m2)";
                        break;
                    case 505:
                        strRet = "TOVS云顶高度(hPa)";
                        break;
                    case 506:
                        strRet = "TOVS云顶温度(K)";
                        break;
                    case 507:
                        strRet = "TOVS云量";
                        break;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Converts a stored code to a physical value as (code + valueBase) / valueRate in float
        /// arithmetic: with valueBase -50 and valueRate 10, code 150 gives 10.0. A code equal to
        /// landValue, cloudValue, waterValue or iceValue returns -999 instead. Only these value
        /// fields are compared; the matching flag fields are not read here.
        /// </summary>
        protected float IndexToValue( int index )
        {
            float ret;
            
            if ( index == m_head2.cloudValue || index == m_head2.iceValue 
                || index == m_head2.landValue || index == m_head2.waterValue )
            {
                ret = -999.0F;
            }
            else
            {
                ret = ((float)index + (float)(m_head2.valueBase)) / m_head2.valueRate;
            }

            return ret;
        }
    }
}
