// Stand-in for the application server (not the real server): a plain TCP server on 127.0.0.1 that
// answers the frames the add-in's client code sends (CommunicationLogic, LogicMivaTra, DorveroItem,
// the collections of a Priority, LogicCalendar) from its data file, and a file-server port that
// keeps the files FileServerLogic uploads. Every answer is computed from the request and the data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AppServer
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: AppServer.exe <port> <datafile> [fileserverport]");
                return 2;
            }
            int port = int.Parse(args[0]);
            int filePort = args.Length > 2 ? int.Parse(args[2]) : port + 1;
            Server server = new Server(new DataFile(args[1])) { FilePort = filePort };
            server.Listen(port, server.Serve);
            server.Listen(filePort, server.ServeFiles);
            Console.WriteLine("AppServer on 127.0.0.1:{0}, file server on 127.0.0.1:{1}, data {2}", port, filePort, args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    public class Server
    {
        private const char Page = (char)28;

        // Named in the login reply's /vers, where the client finds its file server.
        public int FilePort;
        private static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

        private static readonly Dictionary<string, Dictionary<int, string>> Memory = new Dictionary<string, Dictionary<int, string>>
        {
            ["user"] = new Dictionary<int, string> { [1602] = "initials", [1634] = "plangroup", [544] = "fullname", [3486] = "screens", [96] = "calendarview" },
            ["employee"] = new Dictionary<int, string> { [1504] = "name", [1248] = "email", [2818] = "supersededby", [2786] = "backup", [2850] = "capacity" },
            ["document"] = new Dictionary<int, string>
            {
                [544] = "body", [3360] = "entryid", [144] = "permission", [2690] = "responsible", [128] = "status", [384] = "updatekey",
                [68] = "modified.date", [76] = "modified.time", [244] = "start.date", [248] = "start.time", [208] = "end.date", [212] = "end.time"
            },
            ["attachmenttype"] = new Dictionary<int, string> { [2690] = "code", [544] = "title", [2722] = "kode1", [2754] = "kode2" },
            ["documenttype"] = new Dictionary<int, string> { [2690] = "code", [544] = "description", [164] = "flag", [143] = "colour" },
            ["dictionary"] = new Dictionary<int, string> { [2690] = "code", [544] = "description", [2722] = "culture", [2754] = "folder", [2786] = "file" },
            ["setting"] = new Dictionary<int, string> { [164] = "daysbefore" }
        };

        // Form 748: (y, x) of each field the client reads or writes, and the key it is kept under.
        private static readonly string[][] DocumentLayout =
        {
            new[] { "2", "2", "15", "24", "id", "" }, new[] { "1", "4", "15", "24", "owner", "" },
            new[] { "0", "6", "15", "24", "responsible", "" },
            new[] { "0", "7", "15", "8", "start.date", "1[d],,,,,,A[008024478]" }, new[] { "0", "7", "24", "5", "start.time", "1[t],,,,,,A[008024878]" },
            new[] { "0", "7", "30", "8", "end.date", "1[d],,,,,,A[008020878]" }, new[] { "0", "7", "39", "5", "end.time", "1[t],,,,,,A[008021278]" },
            new[] { "0", "8", "15", "1", "importance", "" }, new[] { "0", "11", "15", "64", "subject", "" },
            new[] { "0", "12", "15", "1600", "body", "" }, new[] { "0", "13", "15", "24", "reference", "" },
            new[] { "0", "21", "15", "24", "type", "" }, new[] { "0", "25", "15", "64", "location", "" },
            new[] { "1", "26", "15", "1", "status", "" }, new[] { "0", "28", "15", "160", "entryid", "" },
            new[] { "1", "29", "15", "8", "modified.date", "1[d]" }, new[] { "1", "29", "24", "5", "modified.time", "1[t]" },
            new[] { "0", "31", "15", "1", "action", "" }
        };

        // Form 809: the place of each field the client fills (AddOrUpdateMeoItem, UpdateStatus), its type and
        // length, and the key it is kept under; the places between hold labels.
        private static readonly Dictionary<int, string[]> MailLayout = new Dictionary<int, string[]>
        {
            [0] = new[] { "2", "24", "id" }, [2] = new[] { "0", "1", "status" }, [7] = new[] { "0", "24", "responsible" },
            [10] = new[] { "0", "2", "type" }, [12] = new[] { "0", "2", "category" }, [14] = new[] { "0", "64", "email" },
            [18] = new[] { "0", "64", "subject" }, [20] = new[] { "0", "1600", "body" }, [22] = new[] { "0", "24", "reference" },
            [24] = new[] { "0", "2", "sent" }, [26] = new[] { "0", "1", "format" }
        };

        private readonly DataFile data;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly List<Connection> connections = new List<Connection>();
        private int serial;

        public Server(DataFile data)
        {
            this.data = data;
        }

        private class Session
        {
            public string Token;
            public Record User;
        }

        private class Connection
        {
            public Session Session;
            public string UserId = string.Empty;
            public string Machine = string.Empty;
            public string Address = string.Empty;
        }

        // Returns the port listened on (a free one when given 0).
        public int Listen(int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        #region Application server

        public void Serve(TcpClient client)
        {
            Connection connection = new Connection { Address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString() };
            lock (data)
            {
                connections.Add(connection);
            }
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    string frame;
                    while ((frame = ReadFrame(stream)) != null)
                    {
                        string reply;
                        lock (data)
                        {
                            reply = Answer(connection, frame);
                        }
                        Console.WriteLine("<- {0}", Printable(frame));
                        if (reply != null)
                        {
                            WriteFrame(stream, reply);
                            Console.WriteLine("-> {0}", Printable(reply));
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                lock (data)
                {
                    connections.Remove(connection);
                }
                client.Close();
            }
        }

        private string Answer(Connection connection, string frame)
        {
            if (frame[0] == '#')
            {
                connection.Machine = frame.Substring(2).TrimEnd(' ', '\0');
                return null;
            }
            if (frame[0] == '*')
            {
                return Command(connection, frame);
            }
            string[] segments = frame.Substring(6).Split('\0');
            string header = segments.FirstOrDefault(x => x.StartsWith("/")) ?? "      ";
            string token = segments.Where(x => x.StartsWith("/cook=")).Select(x => x.Substring(6)).FirstOrDefault();
            if (token != null && sessions.TryGetValue(token, out Session session))
            {
                connection.Session = session;
            }
            List<string[]> fields = segments.Where(x => x.StartsWith("(")).Select(SplitField).ToList();
            List<string> reply = new List<string> { "/char=28,29,30,42,1", "/lati=2" };
            string action = header.Substring(0, 6);
            string rest = header.Substring(6);
            if (action == "/enq?=")
            {
                Enquiry(connection, rest, reply);
            }
            else if (action == "/form=" && rest.StartsWith("0964"))
            {
                Login(connection, fields, reply);
            }
            else if (connection.Session == null)
            {
                reply.Add("/mess=0,0,1,Not logged in");
            }
            else if (action == "/form=" && rest.StartsWith("0748"))
            {
                SaveDocument(fields, reply);
            }
            else if (action == "/form=" && rest.StartsWith("0809"))
            {
                SaveMail(connection, fields, reply);
            }
            else if (action == "/get =" || action == "/put =")
            {
                GetOrPut(connection, rest, fields, action == "/put =", reply);
            }
            else if (action == "/help=")
            {
                Help(rest, reply);
            }
            else
            {
                reply.Add("/mess=0,0,1,Unknown request " + header);
            }
            token = connection.Session?.Token ?? token ?? "L" + (++serial);
            return "\0" + string.Join("\0", reply) + "\0/cook=" + token;
        }

        private string Command(Connection connection, string frame)
        {
            switch (frame[1])
            {
                case 'M':
                    DateTime now = DateTime.Now;
                    return "\0/mess=0,0,0," + now.ToString("yyyyMMdd") + "\t" + now.ToString("HHmmss") + "00,";
                case 'U':
                    connection.UserId = frame.Substring(2).Trim();
                    return "\0/mess=0,0,0,";
                case '?':
                    return "\0/mess=0,0,0," + string.Concat(connections.Where(x => x.UserId.Length > 0).Select(x => x.UserId + "," + x.Address + "\n"));
                case 'S':
                case 's':
                    return null;
                default:
                    return "\0/mess=0,0,1,Unknown command " + frame.Trim();
            }
        }

        private void Enquiry(Connection connection, string rest, List<string> reply)
        {
            int form = FormId(rest);
            string key = rest.Length > 4 ? rest.Substring(4).Split('\t')[0].Trim() : string.Empty;
            if (form == 964 || form == 967)
            {
                LoginForm(reply, string.Empty, string.Empty, null);
                return;
            }
            if (connection.Session == null)
            {
                reply.Add("/mess=0,0,1,Not logged in");
                return;
            }
            Record document = data.Find("document", key);
            switch (form)
            {
                case 614:
                    reply.Add("/form=16,614,24,80,0,0");
                    reply.Add("()Initials\tName");
                    reply.AddRange(data.All("employee").Select(x => "()" + x.Id + "\t" + x.Get("name")));
                    reply.Add("/mess=0,0,0,");
                    break;
                case 664:
                    reply.Add("/form=16,664,24,80,0,0");
                    foreach (Record item in Calendar(key))
                    {
                        reply.Add("()" + string.Join("\t", item.Id, Ymd(item.Get("start")), Hm(item.Get("start")), item.Get("importance"),
                            item.Get("type"), TypeName(item.Get("type")), item.Get("subject"), "", "", "", Ymd(item.Get("end")), Hm(item.Get("end"))));
                    }
                    reply.Add("/mess=0,0,0,");
                    break;
                case 634:
                    reply.Add("/form=16,634,24,80,0,0");
                    reply.Add("()EMPLOYEE\u000470,0,0,0\u0007DOCUMENT_TYPE\u000438,0,0,0");
                    string name = data.Find("employee", key)?.Get("name") ?? string.Empty;
                    foreach (Record item in Calendar(key))
                    {
                        string entry = string.Join("\u0004", item.Id, Ymd(item.Get("start")), Hm(item.Get("start")).Replace(":", ""),
                            Ymd(item.Get("end")), Hm(item.Get("end")).Replace(":", ""), item.Get("subject"), "", "", "", "", item.Get("location"), "1");
                        reply.Add("()" + entry + "\u0007" + key + "\u0004" + name + "\u0007" + item.Get("type") + "\u0004" + TypeName(item.Get("type")));
                    }
                    reply.Add("/mess=0,0,0,");
                    break;
                case 748:
                case 277:
                case 809:
                    if (document == null && (form != 809 || key.Length > 0))
                    {
                        reply.Add("/mess=0,0,1,Document " + key + " not found");
                    }
                    else if (form == 748)
                    {
                        DocumentForm(document, reply, null, null);
                        reply.Add("/mess=0,0,0,");
                    }
                    else if (form == 809)
                    {
                        MailForm(document, reply);
                        reply.Add("/mess=0,0,0,");
                    }
                    else
                    {
                        reply.Add("/form=3,277,24,80,0,0");
                        reply.Add("/mess=0,0,0,Document " + key + " found");
                    }
                    break;
                case 289:
                    document = NewDocument(connection, key);
                    data.Save();
                    reply.Add("/form=3,289,24,80,0,1");
                    reply.Add(Field("0", "2", "15", "24", document.Id, ",,,,,,F[4]"));
                    reply.Add("/mess=0,0,0,Document " + document.Id + " created");
                    break;
                default:
                    reply.Add("/mess=0,0,1,Form " + form + " is not available");
                    break;
            }
        }

        private Record NewDocument(Connection connection, string reference)
        {
            int number = data.All("document").Select(x => int.TryParse(x.Id, out int n) ? n : 0).DefaultIfEmpty(1000).Max() + 1;
            Record document = data.Add("document", number.ToString());
            string initials = connection.Session.User.Get("initials");
            foreach (string[] field in DocumentLayout.Where(x => x[4].IndexOf('.') < 0 && x[4] != "id" && x[4] != "action"))
            {
                document.Set(field[4], string.Empty);
            }
            document.Set("owner", initials);
            document.Set("responsible", initials);
            document.Set("start", string.Empty);
            document.Set("end", string.Empty);
            document.Set("reference", reference);
            document.Set("status", "new");
            document.Set("updatekey", string.Empty);
            Stamp(document);
            return document;
        }

        private void LoginForm(List<string> reply, string company, string user, string error)
        {
            reply.Add("/vers=52");
            reply.Add("/form=3,964,24,80,0,1");
            reply.Add(Field("1", "17", "1", "20", "Company", ""));
            reply.Add(Field("0", "17", "24", "30", company, ""));
            reply.Add(Field("1", "18", "1", "20", "Password", ""));
            reply.Add(Field("0", "18", "24", "16", string.Empty, error == null ? ",,,,,,G[13]" : ",,,2,,,G[13],E[" + error + "]"));
            reply.Add(Field("1", "19", "1", "20", "User", ""));
            reply.Add(Field("0", "19", "24", "16", user, ""));
            reply.Add(error == null ? "/mess=0,0,0," : "/mess=0,0,1," + error);
        }

        private void Login(Connection connection, List<string[]> fields, List<string> reply)
        {
            string company = Value(fields, "17", "24");
            string password = Value(fields, "18", "24");
            string name = Value(fields, "19", "24");
            Record user = data.Find("user", name);
            Record firm = user == null ? null : Company(user.Get("company"));
            if (user == null || user.Get("password") != password || firm == null || firm != Company(company))
            {
                LoginForm(reply, company, name, "Wrong company, user name or password");
                return;
            }
            Session session = new Session { Token = "S" + (++serial), User = user };
            sessions.Add(session.Token, session);
            connection.Session = session;
            reply.Add("/vers=52," + firm.Get("name") + "," + FilePort);
            reply.Add("/comp=" + firm.Id + "," + firm.Get("name"));
            reply.Add("/prio=" + Default(firm.Get("priority"), "1") + "," + firm.Get("area"));
            reply.Add("/syst=" + firm.Get("system"));
            reply.Add("/form=3,129,24,80,0,4");
            reply.Add("/mess=0,0,0,Welcome " + Computed(user, "fullname"));
        }

        private void DocumentForm(Record document, List<string> reply, string[] wrong, string error)
        {
            reply.Add("/form=3,748,32,80,0,2");
            foreach (string[] field in DocumentLayout)
            {
                string value = field[4] == "id" ? document.Id : field[4] == "action" ? string.Empty : Computed(document, field[4]);
                if (field[4].EndsWith(".date"))
                {
                    value = Ymd(document.Get(field[4].Split('.')[0]));
                }
                if (field[4].EndsWith(".time"))
                {
                    value = Hm(document.Get(field[4].Split('.')[0]));
                }
                string tags = field[5].Length > 0 ? field[5] : ",,,,,";
                if (field[4] == "type")
                {
                    tags += ",D[" + TypeName(value) + "]";
                }
                if (field == wrong)
                {
                    tags = tags.Substring(0, tags.IndexOf(',')) + ",,,2," + tags.Substring(tags.IndexOf(',') + 4) + ",E[" + error + "]";
                }
                reply.Add(Field(field[0], field[1], field[2], field[3], value.Replace("\n", "\r\n"), tags));
            }
        }

        // Form 809 (a filed mail), blank or holding the document; field i is on line i + 2.
        private void MailForm(Record document, List<string> reply)
        {
            reply.Add("/form=3,809,32,80,0,2");
            for (int i = 0; i <= MailLayout.Keys.Max(); i++)
            {
                string line = (i + 2).ToString();
                if (!MailLayout.TryGetValue(i, out string[] field))
                {
                    reply.Add(Field("1", line, "1", "12", string.Empty, ""));
                    continue;
                }
                string value = document == null ? string.Empty : field[2] == "id" ? document.Id : document.Get(field[2]);
                reply.Add(Field(field[0], line, "15", field[1], value.Replace("\n", "\r\n"), field[2] == "id" ? ",,,,,,F[4]" : ""));
            }
        }

        // The submitted form 809: a new document, or the one its number names, takes the fields' values.
        private void SaveMail(Connection connection, List<string[]> fields, List<string> reply)
        {
            string id = (Value(fields, "2", "15") ?? string.Empty).Trim();
            Record document = id.Length == 0 ? NewDocument(connection, string.Empty) : data.Find("document", id);
            if (document == null)
            {
                reply.Add("/mess=0,0,1,Document " + id + " not found");
                return;
            }
            foreach (KeyValuePair<int, string[]> field in MailLayout.Where(x => x.Value[2] != "id"))
            {
                string value = Value(fields, (field.Key + 2).ToString(), "15");
                if (value != null)
                {
                    document.Set(field.Value[2], value.Replace("\r\n", "\n"));
                }
            }
            Stamp(document);
            data.Save();
            MailForm(document, reply);
            reply.Add("/mess=0,0,0,Document " + document.Id + (id.Length == 0 ? " created" : " saved"));
        }

        private void SaveDocument(List<string[]> fields, List<string> reply)
        {
            Record document = data.Find("document", Value(fields, "2", "15"));
            if (document == null)
            {
                reply.Add("/mess=0,0,1,Document " + Value(fields, "2", "15") + " not found");
                return;
            }
            Dictionary<string, string> values = DocumentLayout.ToDictionary(x => x[4], x => Value(fields, x[1], x[2]) ?? (x[4] == "id" || x[4] == "action" ? "" : null));
            foreach (string[] field in DocumentLayout.Where(x => x[4].EndsWith(".date") && x[0] == "0"))
            {
                if (values[field[4]] != null && (Date(values[field[4]]) == null && (values[field[4]].Length > 0 || field[4] == "start.date")))
                {
                    DocumentForm(document, reply, field, "Invalid date '" + values[field[4]] + "'");
                    reply.Add("/mess=0,0,1,Invalid date '" + values[field[4]] + "'");
                    return;
                }
            }
            foreach (string[] field in DocumentLayout.Where(x => x[0] != "1" && x[4].IndexOf('.') < 0 && x[4] != "id" && x[4] != "action"))
            {
                if (values[field[4]] != null)
                {
                    document.Set(field[4], values[field[4]].Replace("\r\n", "\n"));
                }
            }
            foreach (string name in new[] { "start", "end" })
            {
                if (values[name + ".date"] != null)
                {
                    string time = Time(values[name + ".time"] ?? string.Empty);
                    document.Set(name, (Date(values[name + ".date"]) + (time.Length > 0 ? " " + time : string.Empty)).Trim());
                }
            }
            Stamp(document);
            // A changed document no longer matches the Outlook version its key names; the sync puts a new key after its own saves.
            document.Set("updatekey", string.Empty);
            string action = values["action"].Trim();
            string message = "/mess=0,0,0,Document " + document.Id + " saved";
            if (action == "3" || (action == "2" && document.Get("status") != "new"))
            {
                document.Set("status", action);
                message = "/mess=2,10,0,Document " + document.Id + (action == "3" ? " cancelled" : " closed");
            }
            else if (action == "2")
            {
                document.Set("status", "0");
            }
            data.Save();
            reply.Add("/form=3,748,32,80,0,2");
            reply.Add(message);
        }

        private void GetOrPut(Connection connection, string rest, List<string[]> fields, bool put, List<string> reply)
        {
            string[] parts = rest.Split(new[] { ',' }, 3);
            string table = parts[0] + "," + (parts.Length > 1 ? parts[1] : string.Empty);
            string key = parts.Length > 2 ? parts[2] : string.Empty;
            string kind = null;
            Record record = null;
            switch (table)
            {
                case "1,7":
                    kind = "user";
                    string account = key.Split(Page)[0];
                    string name = account.Length > 16 ? account.Substring(16).Trim() : string.Empty;
                    record = name.Length == 0 ? connection.Session.User : data.Find("user", name);
                    if (record != null && name.Length > 0 && record.Get("password") != account.Substring(0, 16).Trim())
                    {
                        record = null;
                    }
                    break;
                case "0,70":
                    kind = "employee";
                    record = data.Find(kind, key.Trim());
                    break;
                case "0,78":
                    kind = "document";
                    record = data.Find(kind, key.Trim());
                    break;
                case "1,1":
                    string[] code = key.Split(Page);
                    kind = code[0] == "0064" ? "attachmenttype" : code[0] == "0026" ? "dictionary" : code[0] == "0038" ? (code.Length > 1 ? "documenttype" : "setting") : null;
                    record = kind == null ? null : data.Find(kind, code.Length > 1 ? code[1].Trim() : "calendar");
                    if (kind == "attachmenttype" && record == null && Number(code) > data.All(kind).Select(x => Number(new[] { "", x.Id })).DefaultIfEmpty(0).Max())
                    {
                        reply.Add("/mess=0,4,0,");
                        return;
                    }
                    break;
            }
            if (record == null && (put || kind == "user" || kind == "document"))
            {
                reply.Add("/mess=0,0,1," + (kind ?? table) + " " + key.Trim() + " not found");
                return;
            }
            // The message comes first: it opens the unit that the client adds the fields to.
            reply.Add(put ? "/mess=0,0,0,Saved" : "/mess=0,0,0,");
            int index = 0;
            foreach (string[] field in fields)
            {
                int memory = int.Parse(field[2]);
                string name = Memory.TryGetValue(kind ?? "", out var map) && map.TryGetValue(memory, out string known) ? known : "mem" + memory;
                if (put)
                {
                    if (memory != 6 && name.IndexOf('.') < 0)
                    {
                        record.Set(name, field[field.Length - 1].TrimEnd());
                    }
                    continue;
                }
                string value = record == null ? string.Empty : memory == 6 ? record.Id : Computed(record, name);
                reply.Add(string.Format("(0,{0},{1},{2},{3}){4}", ++index, memory, field[4], field[3], value.Replace("\n", "\r\n")));
            }
            if (put)
            {
                data.Save();
            }
        }

        private void Help(string rest, List<string> reply)
        {
            if (!rest.StartsWith("11,"))
            {
                reply.Add("/form=17,0,24,80,0,0");
                reply.Add("/mess=0,0,0,");
                return;
            }
            string last = rest.Split('\u0004').Last();
            int page = last.IndexOf(Page) < 0 ? 0 : int.Parse(last.Substring(last.IndexOf(Page) + 1));
            reply.Add("/form=17,1,24,80,0,0");
            reply.AddRange(data.All("text").Skip(page * 500).Take(500).Select(x => "()" + x.Id + "\t" + x.Get("text")));
            reply.Add("/mess=0,0,0,");
        }

        #endregion

        #region File server

        public void ServeFiles(TcpClient client)
        {
            string user = string.Empty;
            try
            {
                using (NetworkStream stream = client.GetStream())
                {
                    string frame;
                    while ((frame = ReadFrame(stream)) != null)
                    {
                        Console.WriteLine("<= {0}", Printable(frame));
                        Dictionary<string, string> values = frame.Substring(6).Split('\0').Where(x => x.StartsWith("/") && x.IndexOf('=') > 0)
                            .GroupBy(x => x.Substring(0, x.IndexOf('='))).ToDictionary(x => x.Key, x => x.First().Substring(x.Key.Length + 1));
                        if (values.ContainsKey("/user"))
                        {
                            user = values["/user"];
                            WriteFrame(stream, "\0/keep=1\0");
                        }
                        if (values.ContainsKey("/live"))
                        {
                            WriteFrame(stream, "\0/live=1\0");
                        }
                        if (values.ContainsKey("/file"))
                        {
                            byte[] content = ReadExact(stream, int.Parse(values["/size"]));
                            if (content == null)
                            {
                                break;
                            }
                            lock (data)
                            {
                                Keep(user, values, content);
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                client.Close();
            }
        }

        private void Keep(string user, Dictionary<string, string> values, byte[] content)
        {
            DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(data.Path), "uploads"));
            string name = Path.GetFileName(values["/file"].Replace('\\', '/'));
            string filter = values.ContainsKey("/doc") ? Path.GetFileName(values["/doc"].Replace('\\', '/')) : name;
            if (filter.IndexOf('*') >= 0)
            {
                foreach (FileInfo old in folder.GetFiles(filter))
                {
                    old.Delete();
                }
            }
            File.WriteAllBytes(Path.Combine(folder.FullName, name), content);
            Record upload = data.Add("upload", (data.All("upload").Count() + 1).ToString());
            upload.Set("user", user);
            upload.Set("folder", values.ContainsKey("/dir") ? values["/dir"] : string.Empty);
            upload.Set("document", values.ContainsKey("/doc") ? values["/doc"] : string.Empty);
            upload.Set("file", "uploads/" + name);
            upload.Set("size", content.Length.ToString());
            upload.Set("received", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            data.Save();
        }

        #endregion

        #region Helpers

        private IEnumerable<Record> Calendar(string initials)
        {
            return data.All("document").Where(x => x.Get("status") == "0" && string.Equals(x.Get("responsible"), initials, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.Get("start"));
        }

        private Record Company(string text)
        {
            return data.All("company").FirstOrDefault(x => string.Equals(x.Id, text.Trim(), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(x.Get("name"), text.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private string TypeName(string code)
        {
            return data.All("documenttype").FirstOrDefault(x => x.Get("code") == code)?.Get("description") ?? string.Empty;
        }

        private string Computed(Record record, string name)
        {
            if (name == "fullname" && record.Get(name).Length == 0)
            {
                return data.Find("employee", record.Get("initials"))?.Get("name") ?? string.Empty;
            }
            if (name == "status" && record.Get(name) == "new")
            {
                return "0";
            }
            if (name.EndsWith(".date"))
            {
                return Ymd(record.Get(name.Split('.')[0]));
            }
            if (name.EndsWith(".time"))
            {
                string time = record.Get(name.Split('.')[0]);
                return time.Length > 11 ? time.Substring(11).Replace(":", "").PadRight(6, '0') + "00" : string.Empty;
            }
            return record.Get(name);
        }

        private static void Stamp(Record document)
        {
            document.Set("modified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        private static int Number(string[] code)
        {
            return code.Length > 1 && int.TryParse(code[1].Trim(), out int id) ? id : 0;
        }

        // "yyyy-MM-dd[ HH:mm[:ss]]" kept in the data file -> "yyyyMMdd" / "HH:mm" on a form.
        private static string Ymd(string value)
        {
            return value.Length >= 10 ? value.Substring(0, 10).Replace("-", "") : string.Empty;
        }

        private static string Hm(string value)
        {
            return value.Length >= 16 ? value.Substring(11, 5) : string.Empty;
        }

        // A date from a form: "yyyyMMdd", "dd.MM.yy" or "dd.MM.yyyy" -> "yyyy-MM-dd"; null when unreadable.
        private static string Date(string text)
        {
            string[] formats = { "yyyyMMdd", "dd.MM.yy", "dd.MM.yyyy" };
            return DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date.ToString("yyyy-MM-dd") : null;
        }

        // A time from a form: "HH:mm" or "HHmm" -> "HH:mm"; empty when blank.
        private static string Time(string text)
        {
            string digits = text.Replace(":", "").Trim();
            return digits.Length == 0 ? string.Empty : digits.PadLeft(4, '0').Substring(0, 2) + ":" + digits.PadLeft(4, '0').Substring(2, 2);
        }

        private static string Default(string value, string fallback)
        {
            return value.Length > 0 ? value : fallback;
        }

        private static int FormId(string text)
        {
            if (text.Length < 4 || !int.TryParse(text.Substring(1, 3), out int number))
            {
                return -1;
            }
            return text[0] == 'd' ? number + 1000 : number;
        }

        // "(type,y,x,external,internal,tags...)value"; tags start with the edit word.
        private static string Field(string type, string y, string x, string length, string value, string tags)
        {
            return string.Format("({0},{1},{2},{3},{3},{4}){5}", type, y, x, length, tags.Length > 0 ? tags : ",,,,,", value);
        }

        // "(y,x)value" or "(,,memory,internal,external,index)value" -> its parts, the value last.
        private static string[] SplitField(string segment)
        {
            int close = segment.IndexOf(')');
            return segment.Substring(1, close - 1).Split(',').Concat(new[] { segment.Substring(close + 1) }).ToArray();
        }

        private static string Value(List<string[]> fields, string y, string x)
        {
            return fields.Where(f => f.Length == 3 && f[0] == y && f[1] == x).Select(f => f[2]).FirstOrDefault();
        }

        private static string Printable(string text)
        {
            string shown = new string(text.Select(c => c < ' ' ? (c == '\0' ? '|' : '~') : c).ToArray());
            return shown.Length > 160 ? shown.Substring(0, 160) + "..." : shown;
        }

        private static byte[] ReadExact(Stream stream, int size)
        {
            byte[] buffer = new byte[size];
            int read = 0;
            while (read < size)
            {
                int count = stream.Read(buffer, read, size - read);
                if (count <= 0)
                {
                    return null;
                }
                read += count;
            }
            return buffer;
        }

        // '*' frames are 16 bytes and '#' frames 64, both without header; others carry a 6-character
        // length (whole frame) whose first character counts hundred thousands above '9'.
        private static string ReadFrame(Stream stream)
        {
            byte[] head = ReadExact(stream, 1);
            if (head == null)
            {
                return null;
            }
            int total = head[0] == '*' ? 16 : head[0] == '#' ? 64 : 0;
            if (total == 0)
            {
                byte[] size = ReadExact(stream, 5);
                if (size == null)
                {
                    return null;
                }
                head = head.Concat(size).ToArray();
                string text = Cp1252.GetString(head);
                total = (text[0] - '0') * 100000 + int.Parse(text.Substring(1));
            }
            byte[] rest = ReadExact(stream, total - head.Length);
            return rest == null ? null : Cp1252.GetString(head.Concat(rest).ToArray());
        }

        private static void WriteFrame(Stream stream, string payload)
        {
            byte[] body = Cp1252.GetBytes(payload);
            int total = body.Length + 6;
            string size = (char)('0' + total / 100000) + (total % 100000).ToString("D5");
            byte[] frame = Cp1252.GetBytes(size).Concat(body).ToArray();
            stream.Write(frame, 0, frame.Length);
        }

        #endregion
    }
}
