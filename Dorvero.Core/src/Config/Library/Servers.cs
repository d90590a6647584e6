/*
 * Describes one server connection, with host, port, an optional company name and option flags.
 * Derived strings give a folder-style path, an image file name and a display label.
 */
using System;
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config.Library
{
  public class Servers
  {
    /// <summary>
    /// Adds an optional picture object on top of the basic constructor.
    /// </summary>
    public Servers(int id, string hostname, int port, string comparyname, string options, Object pictureBox)
      : this(id, hostname, port, comparyname, options)
    {
      PictureBox = pictureBox;
    }

    public Servers(int id, string hostname, int port, string comparyname, string options) 
    {
      Id = id;
      Hostname = hostname;
      Port = port;
      PictureBox = null;
      Comparyname = comparyname;
      Options = options;
      // A fresh identifier is made per instance, so two entries for the same host still differ.
      Guid = System.Guid.NewGuid().ToString();
    }

    public int Id { get; private set; }

    public string Hostname { get; private set; }

    public int Port { get; private set; }

    public string Comparyname { get; private set; }

    private string Options { get; }

    public Object PictureBox { get; set; }

    public string Guid { get; private set; }

    /// <summary>
    /// True when the options contain no "S".
    /// </summary>
    public bool ShowUserField => Options.IndexOf("S") < 0;

    public string SubPath
    {
      // Port is padded to four digits: host "srv", port 80 gives "srv,0080", or "srv,0080,X" with
      // a company name.
      get { return string.IsNullOrWhiteSpace(Comparyname) ? $"{Hostname},{Port:D4}" : $"{Hostname},{Port:D4},{Comparyname}"; }
    }

    public string ImageName
    {
      // Unpadded port here, for example "srv,80.jpg", so it does not match SubPath.
      get { return $"{Hostname},{Port}.jpg"; }
    }

    public string Label
    {
      get { return $"{Hostname}:{Port}"; }
    }
  }
}
