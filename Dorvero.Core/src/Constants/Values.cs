/*
 * Shared values for the client: version and form identifiers, command prefixes, screen tags, the
 * folder names Folder uses, date and time formats, and layout sizes. LatiCode, MaxFilter and
 * MaxHours are mutable statics, not constants, so any code can change them at run time.
 */
using System;

namespace Dorvero.Core.Constants
{
    public static class Values
    {
        public const int GuiVersion = 52;
        public const char PasswordChar = '*';
        /// <summary>
        /// Same text as the company folder name that Folder builds under application data, though
        /// Folder writes the literal instead of using this.
        /// </summary>
        public const string ComparyName = "Contoso Office Systems";
        public static int LatiCode { get; set; } = 0;

        /// <summary>
        /// Character 7, the ASCII BEL control code, converted from its number on each read.
        /// </summary>
        public static char SystemSplitCharCode => Convert.ToChar(7);

        /// <summary>
        /// The trailing spaces are part of the value, so comparisons must keep them.
        /// </summary>
        public static string MasterTableName => "000KEYS00MASTERS00      ";

        public const string SettingWindowAppFileName = "ClientWindowApp.xml";
        public static int MaxFilter = 20;

        public const int DefaultLoginId = 967;
        public const int CalendarFormId = 664;
        public const int NewCalendarFormId = 634;
        public const int WelcomeFormId = 129;
        public const int FilterFormId = 224;

        public static int MaxHours = 26352;

        /// <summary>
        /// Each prefix is six characters long. /get and /put carry a space before = to keep that
        /// width.
        /// </summary>
        public const string iEnq = "/enq?=";
        public const string iForm = "/form=";
        public const string iHelp = "/help=";
        public const string iGet = "/get =";
        public const string iPut = "/put =";
        public const string iSpecial = "*";

        public const float ProtectedColorFactor = 1.07f;

        /// <summary>
        /// Folder names under Folder.MapPath. GhostFolderName backs both MeraghostPath and
        /// DorveroGhostPath.
        /// </summary>
        public const string GhostFolderName = "meraghost";
        public const string UdFolderName = "meraud";
        public const string IndFolderName = "meraind";
        public const string TempFolderName = "merasav";

        public const string OutlookAddinEntryId = "244d8f85-bf6b-48cd-9491-a056fc98dcd0";
        public const string MailItemTag = "[DORVERO]";

        public const string MasterScreenTag = "TForm3";
        public const string SearchScreenTag = "TForm4";
        public const string QuickTranScreenTag = "TForm6";
        public const string CalendarScreenTag = "TCalendar";
        public const string DocumentStructureTag = "TForm18";
        public const string GreenPageScreenTag = "TForm12";
        public const string YelloPostScreenTag = "TForm9";
        public const string SynkroniseringTag = "TSync";

        public const string MainFormTag = "TMainForm";

        /// <summary>
        /// Two-digit day, month and year, separated by dots.
        /// </summary>
        public const string DorveroDateFormat = "dd.MM.yy";
        /// <summary>
        /// 24-hour time with no separator, for example 1430 for 14:30.
        /// </summary>
        public const string DorveroTimeFormat = "HHmm";

        public const int iJumpSpace = 30; // Offset to all Till and From calendartimes

        public const int iWidth = 75; // Width of TFDocumentPreview Gray box.
        public const int iHeight = 75; //Hight of TFDocumentPreview Gray box, excuding text almost 2 lines.
        public const int iBorder = 5; // Beyond FromLeft+FromWidth, to find inside borders.
        public const int iColorBar = 5; // Height of colored bar on some objects.
        public const int iFormSmallBorder = 4;
        public const int iPadding = 2; // genearll padding
        public const int iFeltBorder = 1; // televangus real border on control.
        public const int iButtomWidth = 150;
        public const int iButtomHeight = 30;

        public const int Padding = 3;

        public const int iEnable = 1;
        public const int iDisable = 0;
        public const int iTitleBarHeight = 20;

        public const int BlockSize = 64;
        public const int LineSplit = 7;
        public const int FeltSplit = 4;

        public const string DocumentCtrl = "78,8,0,0";
        public const int LeftBorder = 10;
        public const int TopBorder = 30;
        public const int CalendarTop = 50;
        public const int CalendarLeft = 50;
    }
}
