/*
 * Describes one server by id, host, port and Comparyname, with an optional picture object, and
 * derives display and path strings from them.
 */
using System;

namespace Dorvero.Core.Config.Library
{
 public class Servers
 {
  public int Id { get; private set; }
  public string Hostname { get; private set; }
  public int Port { get; private set; }

  public string Comparyname { get; private set; }

  public object PictureBox { get; set; }

  public string Guid { get; private set; }

  public Servers(int id, string hostname, int port, string comparyname, object pictureBox)
  {
   Id = id;
   Hostname = hostname;
   Port = port;
   Comparyname = comparyname;
   PictureBox = pictureBox;
   // A new Guid is made per instance, so two objects built from the same host and port still
   // differ by Guid.
   Guid = System.Guid.NewGuid().ToString();
  }

  public Servers(int id, string hostname, int port, string comparyname)
  {
   Id = id;
   Hostname = hostname;
   Port = port;
   PictureBox = null;
   Comparyname = comparyname;
   Guid = System.Guid.NewGuid().ToString();
  }

  public string SubPath
  {
   get
   {
    // D4 pads the port to four digits: host "srv" and port 80 give "srv,0080", or "srv,0080,Acme"
    // with a Comparyname; 12345 stays five digits.
    if (string.IsNullOrWhiteSpace(Comparyname))
    { return string.Format("{0},{1:D4}", Hostname, Port); }
    else
    { return string.Format("{0},{1:D4},{2}", Hostname, Port, Comparyname); }
   }
  }

  /// <summary>
  /// Unlike SubPath, the port is not padded and Comparyname is left out: "srv,80.jpg".
  /// </summary>
  public string ImageName { get { return string.Format("{0},{1}.jpg", Hostname, Port); } }

  public string Label { get { return string.Format("{0}:{1}", Hostname, Port); } }
 }
}
