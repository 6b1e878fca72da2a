/*
 * Reads 风位移矢量 (wind vector) records from an AWX product. ReadFile calls ReadHead, which accepts
 * only files whose second-level header has element ID 101, and then calls ReadData. ReadData
 * decodes countElement fixed-size records into raw ELEMENT values and scaled ELEMENT_VALUE values,
 * each pair stored at the same index of the two arrays.
 */
using System;
using System.IO;

namespace AWXToolbox
{
    public class AWXProduct4_AMV : AWXProduct4
    {
        #region 字段

        public ELEMENT[] m_element;

        public ELEMENT_VALUE[] m_elementValue;

        #endregion
        #region 方法

        /// <summary>
        /// Both header flags must be set, since countElement, the byte order and the data offset
        /// all come from the headers.
        /// </summary>
        public Boolean ReadData(String fileName)
        {
            Byte[] buffer;
            BinaryReader br;
            Int32 index;

            if (!一级文件头已装载)
                return false;
            if (!二级文件头已装载)
                return false;
            try
            {
                m_element = new ELEMENT[m_head2.countElement];
                m_elementValue = new ELEMENT_VALUE[m_head2.countElement];
                // The whole file is loaded into memory first, so no file handle is held open
                // during the per-record loop.
                using (br = new BinaryReader(new MemoryStream(File.ReadAllBytes(fileName))))
                {
                    br.BaseStream.Seek(m_head1.numHead * m_head1.sizeRecord, SeekOrigin.Begin);

                    // Each record is 40 bytes: seven two-byte fields, 24 skipped bytes, then the
                    // quality field. Record i therefore starts 40 * i bytes after the header
                    // records; a countElement of zero yields empty arrays and true.
                    for (index = 0; index < m_head2.countElement; index++)
                    {
                        buffer = br.ReadBytes(2);
                        m_element[index].latitude = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].longitude = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].level = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].windDirect = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].windSpeed = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].cloudTopHeight = GetInt16(ref buffer, m_head1.byteOrder);

                        buffer = br.ReadBytes(2);
                        m_element[index].cloudTopTemperature = GetInt16(ref buffer, m_head1.byteOrder);

                        br.BaseStream.Seek(24, SeekOrigin.Current);

                        buffer = br.ReadBytes(2);
                        m_element[index].reserve13 = GetInt16(ref buffer, m_head1.byteOrder);

                        // Latitude and longitude are stored in hundredths of a degree, e.g. 3125
                        // gives 31.25.
                        m_elementValue[index].lat = (Single)m_element[index].latitude / 100;
                        m_elementValue[index].lon = (Single)m_element[index].longitude / 100;
                        m_elementValue[index].level = m_element[index].level;
                        m_elementValue[index].windDirect = m_element[index].windDirect;
                        m_elementValue[index].windSpeed = m_element[index].windSpeed;
                        m_elementValue[index].cloudTopHeight = m_element[index].cloudTopHeight;
                        m_elementValue[index].cloudTopTemperature = m_element[index].cloudTopTemperature;
                        // The quality value is stored scaled by 200, e.g. a raw 170 gives 0.85.
                        m_elementValue[index].Qi = (Single)m_element[index].reserve13 / 200;
                    }

                    br.Close();
                }
            }
            catch
            {
                return (false);
            }

            return (true);
        }
        /// <summary>
        /// Accepts the file only when the base header read succeeds and the element ID is 101; for
        /// any other ID the headers stay loaded, but false is returned.
        /// </summary>
        public override Boolean ReadHead(String fileName)
        {
            if (base.ReadHead(fileName))
            {
                if (m_head2.elementID == 101)//风位移矢量
                    return (true);
            }

            return (false);
        }
        public override String ToString()
        {
            String temp;

            // Needs a loaded header whose satellite name has at least four characters, since
            // Substring(0, 4) throws otherwise; the "f" format uses the current culture's full
            // date with short time.
            temp = String.Format("{0}云导风{1}", m_head2.satName.Substring(0, 4), m_param.timeBegin.ToString("f"));

            return (temp);

        }
        /// <summary>
        /// Returns true only when both the header check and the record read succeed.
        /// </summary>
        public Boolean ReadFile(String fileName)
        {
            try
            {
                if (ReadHead(fileName))
                {
                    if (ReadData(fileName))
                        return (true);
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
        /// Raw values for one record exactly as stored in the file, before any scaling.
        /// </summary>
        public struct ELEMENT
        {
            public Int16 latitude;
            public Int16 longitude;
            public Int16 level;
            public Int16 windDirect;
            public Int16 windSpeed;
            public Int16 cloudTopHeight;
            public Int16 cloudTopTemperature;
            public Int16 reserve13;
        }

        /// <summary>
        /// Decoded values for one record, stored at the same index as its ELEMENT.
        /// </summary>
        public struct ELEMENT_VALUE
        {
            public Single lon;//经度
            public Single lat;//纬度
            public Single Qi;//质量控制值
            public Int16 level;//高度
            public Int16 windDirect;//风向风速
            public Int16 windSpeed;
            public Int16 cloudTopHeight;//云顶高度
            public Int16 cloudTopTemperature;//云顶温度
        }

        #endregion
    }
}
