/*
 * Holds one channel's short-named fields, URL, send field and version name and date as a plain
 * mutable record with no behavior or serialization attributes.
 */
namespace SolraRix
{
    using System;

    public class Channel
    {
        public int Id { get; set; }
        public string Nm { get; set; }
        public string Kd { get; set; }
        public string Kt { get; set; }
        public int St { get; set; }
        public int Pg { get; set; }
        public int Sym { get; set; }
        public string Url { get; set; }
        public string SendField { get; set; }
        public string Ket { get; set; }
        public string VersionName { get; set; }
        public DateTime VersionDate { get; set; }

    }
}
