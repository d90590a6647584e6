/*
 * Holds the font, the window size factors and a startup flag, and stores them as XML with
 * XmlSerializer. Load falls back to a default instance when reading fails, and Save drops any
 * error, so neither method throws to its caller.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Config.Settings
{
    public class Gui
    {
        private string fontName = "Tahoma";
        private int fontSize = 10;
        private double widthFactor = 0.9652;
        private double heightFactor = 0.8208;
        private bool serverShowed = true;

        /// <summary>
        /// Browsable, Description and Category set how a property grid shows the value.
        /// XmlSerializer leaves out a value that equals its DefaultValue, and the field initializer
        /// applies when the element is absent, so keep the two equal.
        /// </summary>
        [Browsable(true)]
        [Description("Name")]
        [Category("Font Settings")]
        [DefaultValue("Tahoma")]
        public string FontName
        { get { return fontName; } set { fontName = value; } }
        [Browsable(true)]
        [Description("Size")]
        [Category("Font Settings")]
        [DefaultValue(10)]
        public int FontSize
        { get { return fontSize; } set { fontSize = value; } }


        [Browsable(true)]
        [Description("Size")]
        [Category("Size Settings")]
        [DefaultValue(0.9652)]
        public double WidthFactor
        { get { return widthFactor; } set { widthFactor = value; } }


        [Browsable(true)]
        [Description("Size")]
        [Category("Size Settings")]
        [DefaultValue(0.8208)]
        public double HeightFactor
        { get { return heightFactor; } set { heightFactor = value; } }



        [Browsable(true)]
        [Description("Show Server")]
        [Category("StartUp Settings")]
        [DefaultValue(true)]
        public bool ServerShowed
        { get { return serverShowed; } set { serverShowed = value; } }

        public Gui()
        {
        }

        public static Gui Load(string filename)
        {

            XmlSerializer reader = new XmlSerializer(typeof(Gui));
            try
            {
                using (StreamReader file = new StreamReader(filename))
                {
                    return reader.Deserialize(file) as Gui;
                }
            }
            catch (Exception)
            {
                // A missing file, an unreadable file or malformed XML all give the defaults set
                // above.
                return new Gui();
            }
        }

        public void Save(string filename)
        {
            XmlSerializer writer = new XmlSerializer(typeof(Gui));
            try
            {
                // StreamWriter replaces any existing file. Errors such as a missing directory are
                // swallowed, so the caller cannot tell that nothing was written.
                using (StreamWriter file = new StreamWriter(filename))
                {
                    writer.Serialize(file, this);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
