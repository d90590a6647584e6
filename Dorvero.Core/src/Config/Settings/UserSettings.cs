/*
 * Stores the server host and port, the calendar day ranges, a log switch and a recurrence flag as
 * XML through XmlSerializer. HostServer combines the name and port into a new object on each read.
 * Load returns defaults when the file is missing or malformed, while Save lets errors reach the
 * caller.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.Config.Settings
{
  public class UserSettings
  {
    #region Program Settings

    private int outlookTrashhold = 30;
    /// <summary>
    /// Browsable(false) only hides the value from a property grid; XmlSerializer still reads and
    /// writes it.
    /// </summary>
    [Browsable(false)]
    [Description("Update trash-hold value is in seconds.")]
    [Category("Program Settings")]
      [DefaultValue(30)]
    public int OutlookTrashhold
    {
      get
      {
        return outlookTrashhold;
      }
      set
      {
        outlookTrashhold = value;
      }
    }

    #endregion



    #region Server Settings

    [Description("The Host Server Name.")]
    [Category("Server Settings")]
    [DefaultValue("")]
    public string DorveroServerName { get; set; }

    [Description("The Host Server Port.")]
    [Category("Server Settings")]
    [DefaultValue(0)]
    public int DorveroServerPort { get; set; }

      #region Outlook Calender

      /// <summary>
      /// Defaults to 30, and OutlookDaysAfter below defaults to 720. Each DefaultValue matches its
      /// initializer, so a value that equals it is left out of the XML and still loads back the
      /// same.
      /// </summary>
      private int outlookBefore = 30;
      [Browsable(false)]
      [Description("The Days before now where we need to get data from.")]
      [Category("Outlook Calendar")]
      [DefaultValue(30)]
      public int OutlookDaysBefore
      {
          get
          {
              return outlookBefore;
          }
          set
          {
              outlookBefore = value;
          }
      }


      private int ourlookAfter = 720;
      [Browsable(false)]
      [Description("The Days After now where we need to get data from.")]
      [Category("Outlook Calendar")]
      [DefaultValue(720)]
      public int OutlookDaysAfter
      {
          get
          {
              return ourlookAfter;
          }
          set
          {
              ourlookAfter = value;
          }
      }

      #endregion

      private bool logSw;

      [Description("Log Switch.")]
      [Category("Server Settings")]
      [DefaultValue(false)]
      public bool LogSwitch
      {
          get
          {
              return logSw;
          }
          set
          {
              logSw = value;
          }
      }


      #endregion Server Settings

      private bool includeRecurrences;

      [Description("Include Recurrences Documents")]
      [Category("Server Settings")]
      [DefaultValue(false)]
      public bool IncludeRecurrences
      {
          get
          {
              return includeRecurrences;
          }
          set
          {
              includeRecurrences = value;
          }
      }



      /// <summary>
      /// A new HostServer is built on each read. HostServer compares by its "name:port" text, so
      /// two reads are Equal even though they are not the same object.
      /// </summary>
      public HostServer HostServer
      {
          get
          {
              return new HostServer(DorveroServerName, DorveroServerPort);
          }
      }

      public static UserSettings Load(string filename)
    {
      try
      {
        XmlSerializer xs = new XmlSerializer(typeof(UserSettings));

        // The outer catch handles a file that cannot be opened, and the inner one handles XML that
        // cannot be deserialized. Both return a default instance.
        using (StreamReader rd = new StreamReader(filename))
        {
          try
          {
            return xs.Deserialize(rd) as UserSettings;
          }
          catch (Exception)
          {
            return new UserSettings();
          }
        }
      }
      catch (Exception)
      {
        return new UserSettings();
      }
    }


    public void Save(string filename)
    {
      XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserSettings));

      try
      {
        using (StreamWriter streamWriter = new StreamWriter(filename))
        {
          xmlSerializer.Serialize(streamWriter, this);
        }
      }
      catch (Exception)
      {
        // throw; rethrows the same exception with its stack trace, so a failed save reaches the
        // caller.
        throw;
      }
    }
  }
}
