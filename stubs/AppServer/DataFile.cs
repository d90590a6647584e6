// Stand-in for the application server (not the real server): its data file. Records are written
// as "[kind id]" followed by "key = value" lines; "\n" in a value is a line break and "\xNN" another
// control character (the client's separators 4 and 7). The comment
// lines at the top are kept when the server writes the file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace AppServer
{
    public class Record
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public Record(string kind, string id)
        {
            Kind = kind;
            Id = id;
        }

        public string Kind { get; }

        public string Id { get; }

        public IEnumerable<string> Keys => keys;

        public string Get(string key)
        {
            return values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public void Set(string key, string value)
        {
            if (!values.ContainsKey(key))
            {
                keys.Add(key);
            }
            values[key] = value ?? string.Empty;
        }
    }

    public class DataFile
    {
        private readonly List<string> header = new List<string>();

        public DataFile(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            Record record = null;
            foreach (string raw in File.ReadAllLines(Path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("#") && Records.Count == 0 && record == null)
                {
                    header.Add(raw);
                }
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string[] name = line.Substring(1, line.Length - 2).Trim().Split(new[] { ' ' }, 2);
                    record = new Record(name[0].ToLowerInvariant(), name.Length > 1 ? name[1].Trim() : string.Empty);
                    Records.Add(record);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (record == null || equals < 0)
                {
                    throw new InvalidDataException("Line outside a record or without '=': " + raw);
                }
                record.Set(line.Substring(0, equals).Trim().ToLowerInvariant(), Unescape(line.Substring(equals + 1).Trim()));
            }
        }

        public string Path { get; }

        public List<Record> Records { get; } = new List<Record>();

        public IEnumerable<Record> All(string kind)
        {
            return Records.Where(x => x.Kind == kind);
        }

        public Record Find(string kind, string id)
        {
            return Records.FirstOrDefault(x => x.Kind == kind && string.Equals(x.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        public Record Add(string kind, string id)
        {
            Record record = new Record(kind, id);
            Records.Add(record);
            return record;
        }

        public void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (string line in header)
            {
                text.AppendLine(line);
            }
            foreach (Record record in Records)
            {
                text.AppendLine();
                text.AppendLine(string.Format("[{0} {1}]", record.Kind, record.Id));
                foreach (string key in record.Keys)
                {
                    text.AppendLine(string.Format("{0} = {1}", key, Escape(record.Get(key))));
                }
            }
            File.WriteAllText(Path, text.ToString(), new UTF8Encoding(false));
        }

        private static string Escape(string value)
        {
            StringBuilder text = new StringBuilder();
            foreach (char c in value.Replace("\r\n", "\n"))
            {
                text.Append(c == '\\' ? "\\\\" : c == '\n' ? "\\n" : c < ' ' ? "\\x" + ((int)c).ToString("x2") : c.ToString());
            }
            return text.ToString();
        }

        private static string Unescape(string value)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    if (value[i] == 'x' && i + 2 < value.Length)
                    {
                        text.Append((char)Convert.ToInt32(value.Substring(i + 1, 2), 16));
                        i += 2;
                        continue;
                    }
                    text.Append(value[i] == 'n' ? '\n' : value[i]);
                    continue;
                }
                text.Append(value[i]);
            }
            return text.ToString();
        }
    }
}
