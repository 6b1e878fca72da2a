using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AWXToolbox.Tests
{
    /// <summary>
    /// Writes header and data fields in one byte order.
    /// </summary>
    public sealed class AwxWriter
    {
        private readonly bool m_bigEndian;
        private readonly List<byte> m_bytes = new List<byte>();

        public AwxWriter(bool bigEndian)
        {
            m_bigEndian = bigEndian;
        }

        public int Length
        {
            get { return m_bytes.Count; }
        }

        public AwxWriter Text(string s, int size)
        {
            byte[] b = new byte[size];
            Encoding.ASCII.GetBytes(s, 0, s.Length, b, 0);
            return Raw(b);
        }

        public AwxWriter I16(params int[] values)
        {
            foreach (int v in values) Put(v, 2);
            return this;
        }

        public AwxWriter I32(params int[] values)
        {
            foreach (int v in values) Put(v, 4);
            return this;
        }

        public AwxWriter Raw(params byte[] b)
        {
            m_bytes.AddRange(b);
            return this;
        }

        public byte[] ToArray()
        {
            return m_bytes.ToArray();
        }

        private void Put(int v, int size)
        {
            for (int i = 0; i < size; i++)
                m_bytes.Add((byte)(v >> (8 * (m_bigEndian ? size - 1 - i : i))));
        }
    }

    /// <summary>
    /// Small AWX files in a temporary folder: the 40-byte first header, the second header at 40,
    /// the extension header at sizeHead1 + sizeHead2 + sizeFilled and the data at
    /// numHead * sizeRecord (one header record that ends where the extension header ends).
    /// </summary>
    public sealed class AwxFiles : IDisposable
    {
        private readonly string m_dir = Directory.CreateTempSubdirectory("awx").FullName;
        private int m_count;

        public string PathOf(string name)
        {
            return Path.Combine(m_dir, name);
        }

        public string Write(int type, Action<AwxWriter> head2, Action<AwxWriter> data,
            bool bigEndian = false, int sizeFilled = 0)
        {
            AwxWriter h2 = new AwxWriter(bigEndian), d = new AwxWriter(bigEndian);
            head2(h2);
            data(d);
            int sizeRecord = 40 + h2.Length + sizeFilled + 136;
            AwxWriter file = new AwxWriter(bigEndian)
                .Text("TESTFILE", 12).Raw(bigEndian ? new byte[] { 0x12, 0x34 } : new byte[2])
                .I16(40, h2.Length, sizeFilled, sizeRecord, 1, 1, type, 0)
                .Text("SAT2004", 8).I16(0)
                .Raw(h2.ToArray()).Raw(new byte[sizeFilled])
                .Text("TESTFILE.AWX", 64).Text("V1", 8).Text("NSMC", 8).Text("FY2E", 16)
                .Text("VISSR", 8).Text("5", 8).Text("P1", 8).Text("C1", 8).Text("", 8)
                .Raw(d.ToArray());
            string path = PathOf("f" + (++m_count) + ".awx");
            File.WriteAllBytes(path, file.ToArray());
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }
    }

    /// <summary>
    /// Gives each test its own temporary folder of AWX files.
    /// </summary>
    public abstract class AwxTests : IDisposable
    {
        protected readonly AwxFiles m_files = new AwxFiles();

        public void Dispose()
        {
            m_files.Dispose();
        }
    }
}
