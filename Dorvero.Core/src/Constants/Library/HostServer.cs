namespace Dorvero.Core.Constants.Library
{
    /// <summary>
    /// The application server a socket connects to: host name, port and the port of its file server.
    /// </summary>
    public class HostServer
    {
        public string Hostname { get; private set; }

        public int Port { get; private set; }

        public int FileServerPort { get; set; }

        public HostServer(string hostname, int port)
        {
            Hostname = hostname;
            Port = port;
        }

        public override bool Equals(object obj)
        {
            return obj is HostServer host && host.ToString() == ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Hostname, Port);
        }
    }
}
