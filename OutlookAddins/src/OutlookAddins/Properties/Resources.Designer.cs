/*
 * Typed access to the add-in's images in Resources.resx (blank placeholder images).
 */
namespace OutlookAddins.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("OutlookAddins.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap export => (Bitmap)ResourceManager.GetObject("export", Culture);
        internal static Bitmap save => (Bitmap)ResourceManager.GetObject("save", Culture);
        internal static Bitmap sync => (Bitmap)ResourceManager.GetObject("sync", Culture);
        internal static Bitmap sync2 => (Bitmap)ResourceManager.GetObject("sync2", Culture);
        internal static Bitmap info => (Bitmap)ResourceManager.GetObject("info", Culture);
        internal static Bitmap mail_forward => (Bitmap)ResourceManager.GetObject("mail_forward", Culture);
        internal static Bitmap send_email => (Bitmap)ResourceManager.GetObject("send_email", Culture);
        internal static Bitmap send_email_group_letter => (Bitmap)ResourceManager.GetObject("send_email_group_letter", Culture);
        internal static Bitmap icon_dir => (Bitmap)ResourceManager.GetObject("icon_dir", Culture);
        internal static Bitmap icon_close => (Bitmap)ResourceManager.GetObject("icon_close", Culture);
        internal static Bitmap _1386687857_tests => (Bitmap)ResourceManager.GetObject("_1386687857_tests", Culture);
        internal static Bitmap _1378315120_Forward => (Bitmap)ResourceManager.GetObject("_1378315120_Forward", Culture);
    }
}
