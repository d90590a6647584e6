/*
 * Parses a byte payload into one or more units and answers questions about the currently active
 * unit. The constructor decodes the bytes to a string, cuts off everything from the cookie marker
 * onward, and splits the rest on NUL characters. Segments starting with '/' set keyed values,
 * segments starting with "()" add list entries routed by the active form's type, and other '('
 * segments become fields of the active unit. Each '/form' segment appends a new unit and makes it
 * active, so later segments attach to the newest form. Layout bounds are computed per unit from
 * its fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.DocumentStructure.Library;
using Dorvero.Core.MivaTra.GreenPage;
using Dorvero.Core.MivaTra.GroupStructure.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.Communication;
using Dorvero.Core.MivaTra.Compose;

namespace Dorvero.Core.MivaTra.DorveroParameter
{
    /// <summary>
    /// Dorvero Parameter Logic 
    /// </summary>
    public class LogicDorveroParameter
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LogicDorveroParameter()
        {
        }


        /// <summary>
        /// New Parameter
        /// </summary>
        /// <param name="bytedata">ByteDataSource</param>
        /// <param name="composeLogic">Compose</param>
        public LogicDorveroParameter(LogicCompose composeLogic, byte[] bytedata)
        {
            ComposeLogic = composeLogic;
            BContants = bytedata;
            // SaveCookie uses the string index of "/cook=" found here as an offset into BContants,
            // so the two line up only while each byte maps to one character.
            SContants = DorveroEncoding.ByteArrayToStr(BContants);
            // Uint and ListItems must exist before SplitContants runs, because parsing adds units,
            // fields and list entries to them.
            Uint = new UintCollection(this);
            ListItems = new ParameterListItemCollection(this);

            SplitContants();

        }

        /// <summary>
        /// New Comunication
        /// </summary>
        /// <param name="action"></param>
        /// <param name="pMenu"></param>
        /// <param name="searchKey"></param>
        public LogicDorveroParameter(string action, ParameterMenuItem pMenu, string searchKey)
        {
            // This constructor creates neither Uint nor ListItems, so the members that go through
            // AktivUnit need an instance built from bytes.
            Action = action;
            PiroMenu = pMenu;
            SearchKey = searchKey;
        }

        #endregion

        #region Class Variables

        public object Tag { get; set; }

        /// <summary>
        /// GreenPage
        /// </summary>
        public LogicGreenPage GreenPage { get; private set; } = null;

        /// <summary>
        /// L - Available List of choices and the positions of the menu
        /// </summary>
        public ParameterListItemCollection ListItems { get; }

        /// <summary>
        /// AktivenUnit
        /// </summary>
        public ParameterUint AktivUnit
        {
            // When the indexer rejects UintId with ArgumentOutOfRangeException, the result is
            // null. The parse methods rely on that null to create a blank pForm unit when a
            // '/butt', '/mess', '/page' or '/web ' segment arrives before any '/form'.
            get
            {
                try
                {
                    return Uint[UintId];
                }
                catch (ArgumentOutOfRangeException)
                {
                    return null;
                }
                catch (ArgumentNullException)
                {
                    return Uint.First();
                }
            }
            set
            {
                // Stores the unit's position in Uint; parsing always assigns Uint.Last(), the unit
                // just added.
                UintId = Uint.IndexOf(value);
            }
        }

        /// <summary>
        /// Send Ctrl Function keys
        /// </summary>
        public string Ctrl
        {
            get
            {
                // Joins the Value of every pCtrl on the active unit with commas and cuts the
                // trailing comma at the end. Values 1 and 5 give "1,5", and no entries give an
                // empty string.
                string returnValue = string.Empty;

                foreach (pCtrl o in AktivUnit.ctrl)
                {
                    returnValue = returnValue + o.Value + ",";
                }

                return string.IsNullOrEmpty(returnValue)
                    ? string.Empty
                    : returnValue.Substring(0, returnValue.Length - 1);
            }
        }

        /// <summary>
        /// UnitCollection
        /// </summary>
        public UintCollection Uint { get; }

        public ParameterMenuItem PiroMenu { get; set; }

        public string SearchKey { get; set; }

        #endregion

        #region Class Paramters

        /// <summary>
        /// TimeZone
        /// </summary>
        public string TimeZone => _timeZone;

        public bool AutoUpdate => _autoUpdate;

        public LogicCompose ComposeLogic { get; set; }

        public byte[] BContants { get; set; }
        private string SContants { get; set; }

        public byte[] DorveroCookie { get; set; }

        public ParameterCompany Company { get; set; }
        public ParameterPriority Priority { get; set; }
        public pDocument Document { get; set; }
        public pSystem System { get; set; }
        public pVersion Version { get; set; }
        public pChar Char { get; set; }

        public pMebi Mebi { get; set; } = null;

        public qQuestion Question { get; set; }

        public int PAR { get; set; }
        public int PAR2 { get; set; }

        public List<ParameterMenuItem> DorveroMenu = new List<ParameterMenuItem>();
        public List<pCalendar> CalendarItems = new List<pCalendar>();
        public List<pEmployee> EmployeeItems = new List<pEmployee>();

        public List<StructureItem> StructureItem = new List<StructureItem>();

        public GroupStructureCollection GroupStructureItems { get; } = new GroupStructureCollection();

        public List<pCond> CondValue = new List<pCond>();


        /// <summary>
        /// DorveroKey
        /// </summary>
        public string Action;

        private string domain;

        private int UintId = 0;

        private bool _autoUpdate;
        private string _timeZone;

        // Request Logic hinzufügen
        private CommunicationLogic CommunicationLogic { get; } = CommunicationLogic.GetInstance();

        private bool _advancedDataSwich = false;

        private bool _resetFilter = false;

#endregion

        #region Properties


        /// <summary>
        /// TextAktivenFields
        /// </summary>
        public string AllErrors
        {
            get
            {
                // Collects the E text of each error field on the active unit, one per line. A
                // newline goes only between entries, so the result has no trailing newline.
                List<ParameterField> errorFields = AktivUnit.Fields.GetErrorMessagesFieldList();
                string errors = string.Empty;
                foreach (ParameterField field in errorFields)
                {
                    errors = errors + (errors.Length > 0 ? Environment.NewLine : string.Empty) + field.E;
                }
                return errors;
            }
        }

        /// <summary>
        /// Primarywert oder Lasttext oder Errormessge
        /// </summary>
        public string FirstErrorMessage
        {
            get
            {
                // For a message whose ShortMessage is 2, the first field's Value, or the message
                // text when there are no fields, is returned instead of any field error. Otherwise
                // the result is the first error field's E text, or an empty string.
                if (AktivUnit.Message != null)
                {
                    if (AktivUnit.Message.ShortMessage == 2)
                    {
                        if (AktivUnit.Fields.Count > 0)
                            return AktivUnit.Fields.First().Value;
                        else
                            return AktivUnit.Message.Message;
                    }
                }
                List<ParameterField> errorFields = AktivUnit.Fields.GetErrorMessagesFieldList();
                return errorFields.Count == 0 ? string.Empty : errorFields.First().E;
            }
        }

        public bool LoginForm
        {
            get
            {
                // True only for form type 3 with number 967 or 964; UserName and Password read
                // fixed field positions on those same form numbers.
                if ((AktivUnit.Form.Type == 3) && (AktivUnit.Form.Number == 967 || AktivUnit.Form.Number == 964))
                    return true;
                return false;
            }
        }
        public bool HasError
        {
            get
            {
                // Applies the same test as Rollback: a positive Rollback on the active unit's
                // message, and no message counts as no error.
                if (AktivUnit.Message == null) return false;

                if (AktivUnit.Message.Rollback > 0) return true; else return false;
            }
        }


        public string UserName
        {
            get {
                // Only form 964 yields a name. Field 5's Value is returned when it differs from
                // field 4's LoadValue, so an unchanged entry gives null. The unit then needs at
                // least six fields.
                switch (AktivUnit.Form.Number)
                {
                    case 964:
                        if (AktivUnit.Fields[4].LoadValue != AktivUnit.Fields[5].Value)
                            return AktivUnit.Fields[5].Value;
                        break;
                }
                return null;
            }
        }

        public string Password
        {
            get
            {
                // Form 964 compares field 2's LoadValue with field 3's Value, as UserName does.
                // Form 967 returns field 3 unconditionally, and other forms give null.
                switch (AktivUnit.Form.Number)
                {
                    case 964:
                        if (AktivUnit.Fields[2].LoadValue != AktivUnit.Fields[3].Value)
                            return AktivUnit.Fields[3].Value;
                        break;
                    case 967:
                        return AktivUnit.Fields[3].Value;
                }

                return null;
            }
        }

        public KeyAccount KeyAccount
        {
            // Built anew on each read from UserName and Password, either of which may be null.
            get { return new KeyAccount(UserName, Password); }
        }


        /// <summary>
        /// True when the field collection has no FormDataField. SetAktivY adjusts MaxY only in that
        /// case, and otherwise SetNewXY replaces minY with the form's MaxY.
        /// </summary>
        private bool MebiScreen => (AktivUnit.Fields.FormDataField != null ? false : true);

        public bool T02Error
        {
            get
            {
                // True only when a message exists and its ShortMessage is 4.
                if (AktivUnit.Message == null) return false;

                if (AktivUnit.Message.ShortMessage != 4) return false;

                return true;
            }
        }

        public string GetDocumentNumer()
        {
            // A ShortMessage of 2 reads field 8, so the unit then needs at least nine fields. A
            // null Message fails the null-conditional comparison and falls through to PrimaryKey.
            string number = string.Empty;

            if (AktivUnit.Message?.ShortMessage == 2)
            {
                number = AktivUnit.Fields[8].Value.Between("(", ")");
            }
            else
            {
                number = AktivUnit.Fields.PrimaryKey;
            }

            return number;
        }

        /// <summary>
        /// Searching for the Description (Can also include title)
        /// </summary>
        public string Description
        {
            get
            {
                // Form type 3 number 129 and every type 12 form defer to Title, which builds its
                // own text for exactly these forms, so the two properties never call each other in
                // a loop. Other forms give field 2's trimmed value, a colon and the key: "Smith
                // " and "42" give "Smith: 42".
                if ((AktivUnit.Form.Type == 3 && AktivUnit.Form.Number == 129) || AktivUnit.Form.Type == 12)
                {
                    return Title;
                }
                else
                {
                    // A primary field whose G is 13 takes PrimaryKeyAsPasswordProtected instead of
                    // PrimaryKey.
                    string primKey = (AktivUnit.Fields.PrimaryField.G != 13 ? (AktivUnit.Fields.PrimaryKey) : (AktivUnit.Fields.PrimaryKeyAsPasswordProtected));

                    // Fields[2] is read below, so the guard needs a count of at least three.
                    if (AktivUnit.Fields == null || AktivUnit.Fields.Count < 3) return primKey;

                    return AktivUnit.Fields[2].Value.TrimEnd() + ": " + primKey;
                }
            }
        }
        public string Title
        {
            get
            {
                // For the same forms as Description, the text is the priority description, the
                // company name and the priority number padded to four digits, so number 7 gives
                // "0007". With fewer than two fields only the key is returned; otherwise the same
                // prefix is joined with Description.
                if ((AktivUnit.Form.Type == 3 && AktivUnit.Form.Number == 129) || AktivUnit.Form.Type == 12)
                {
                    return $"{Priority.Description.TrimEnd()}@{Company.Name.TrimEnd()}: {Priority.Number:D4}";
                }
                else if (AktivUnit.Fields == null || AktivUnit.Fields.Count < 2) return (AktivUnit.Fields.PrimaryField?.G != 13 ? AktivUnit.Fields.PrimaryKey : AktivUnit.Fields.PrimaryKeyAsPasswordProtected);

                return Priority.Description.TrimEnd() + "@" + Company.Name.TrimEnd() + ": " + Description;
            }
        }

        /// <summary>
        /// Advanced Data Swich
        /// </summary>
        public bool AdvancedDataSwich => _advancedDataSwich;

        /// <summary>
        /// Rollback check (AktivUnit.Message.Rollback > 0)
        /// </summary>
        public bool Rollback
        {
            get
            {
                if (AktivUnit.Message == null) return false;

                return AktivUnit.Message.Rollback > 0;
            }
        }

        /// <summary>
        /// Reset Filter
        /// </summary>
        public bool ResetFilter => _resetFilter;


        #endregion

        #region  Methoden


        /// <summary>
        /// Split Contants and build up the Values
        /// </summary>
        private void SplitContants()
        {
            // The cookie section is cut from SContants before splitting, so nothing from "/cook="
            // onward is parsed as a segment; its bytes are kept separately in DorveroCookie.
            SaveAndRemoveCookie();

            // Segments are separated by NUL characters. Empty segments and those starting with
            // anything other than '/' or '(' are ignored.
            string[] contantsArray = SContants.Split(Convert.ToChar(0));
            for (int item = 0; item < contantsArray.Length; item++)
            {
                string contant = contantsArray[item];

                if (contant.Length == 0)
                {
                    continue;
                }

                if (contant[0] != '/' && contant[0] != '(')
                {
                    continue;
                }

                if (contant[0] == '/')
                {
                    SaveKeyValues(contant);

                }
                else if (contant[0] == '(' && contant[1] == ')')
                {
                    SaveListValues(contant);

                }
                else if (contant[0] == '(' && contant[1] != ')')
                {
                    // A field needs an active unit; unlike '/butt', no default unit is created for
                    // it.
                    AktivUnit.Fields.Add(new ParameterField(contant, AktivUnit));
                }
            }

            // This computes the layout of the last unit. Earlier units had theirs computed when
            // the following '/form' arrived.
            SetAktivY();
            SetNewXY();
        }

        private void SetNewXY()
        {
            if (AktivUnit == null || AktivUnit.Fields == null || AktivUnit.Fields.Count == 0) return;

            // maxX starts at Form.MaxX and drops to the smallest field X. minX starts at Form.MaxY
            // and drops to the smallest Y. maxY becomes the largest X + ExternalLength among
            // fields narrower than MaxX, and minY becomes the largest Y. For fields (X2,Y1,len10)
            // and (X5,Y3,len20) with MaxX 80, this gives 2, 1, 25 and 3, so SetBounds(2,1,26,3) is
            // called and MaxX becomes 26.
            int maxX = AktivUnit.Form.MaxX, minX = AktivUnit.Form.MaxY, maxY = 0, minY = 0;
            foreach (ParameterField field in AktivUnit.Fields)
            {
                if (maxX > field.X) maxX = field.X;
                if (minX > field.Y) minX = field.Y;
                if (maxY < field.X + field.ExternalLength && field.ExternalLength < AktivUnit.Form.MaxX) maxY = field.X + field.ExternalLength;
                if (minY < field.Y) minY = field.Y;

                // A field longer than the form width, or with InternalLength 1600, spans
                // ceil(ExternalLength / MaxX) rows. minY is then set to Y plus that row count,
                // capped at MaxY: Y 4, length 200 and width 80 give 4 + 3 = 7.
                if (field.ExternalLength > AktivUnit.Form.MaxX || field.InternalLength==1600)
                {
                    int newMaxY = (field.Y + (int)Math.Ceiling((double)(field.ExternalLength) / (double)AktivUnit.Form.MaxX));
                    minY = newMaxY > AktivUnit.Form.MaxY ? AktivUnit.Form.MaxY : newMaxY;
                }
            }
            // Unless MebiScreen is true, minY is replaced by the form's MaxY.
            if (!MebiScreen) minY = AktivUnit.Form.MaxY;
            AktivUnit.Form.SetBounds(maxX, minX, maxY+1, minY);
            // MaxX is narrowed to the measured width. SetAktivY runs before this method, so it
            // still sees the original MaxX.
            AktivUnit.Form.MaxX = maxY + 1;
        }
        private void SetAktivY()
        {
            // Only MebiScreen units are adjusted. MaxY becomes the last field's row, or the row of
            // its final line when that field wraps: Y 10, length 200 and width 80 give 10 - 1 + 3
            // = 12. Offset stays 0.
            if (AktivUnit == null || AktivUnit.Fields == null || AktivUnit.Fields.Count == 0) return;

            int Offset = 0;
            if (!MebiScreen) return;

            ParameterField firstField = AktivUnit.Fields.First();
            ParameterField lastField = AktivUnit.Fields.Last();
            if (lastField.ExternalLength > AktivUnit.Form.MaxX || lastField.InternalLength >= 1600)
            {
                AktivUnit.Form.MaxY = lastField.Y - 1 + (int)Math.Ceiling((double)(lastField.ExternalLength) / (double)AktivUnit.Form.MaxX) + Offset;
            }
            else AktivUnit.Form.MaxY = lastField.Y + Offset;
        }


        /// <summary>
        /// Drops the two-character "()" prefix and sends the remainder to the list matching the
        /// active form's type. With no active unit the entry is discarded, and unknown types are
        /// only logged.
        /// </summary>
        private void SaveListValues(string p)
        {
            if (AktivUnit == null) return;

            switch (AktivUnit.Form.Type)
            {
                case 7:
                    GroupStructureItems.Add(new GroupStructureItem(p.Substring(2)));
                    break;
                case 11:
                case 12:
                    // GreenPage is created on the first type 11 or 12 entry and reused for later
                    // ones.
                    if (GreenPage == null) GreenPage = new Dorvero.Core.MivaTra.GreenPage.LogicGreenPage(this);
                    GreenPage.Items.Add(p.Substring(2));
                    break;
                case 16:
                    // Type 16 entries go to EmployeeItems only for form number 614, and to
                    // CalendarItems otherwise.
                    if (AktivUnit.Form.Number == 614) EmployeeItems.Add(new pEmployee(p.Substring(2)));
                    else CalendarItems.Add(new pCalendar(p.Substring(2)));
                    break;
                case 17:
                    ListItems.Add(p.Substring(2));
                    break;
                case 18:
                    StructureItem.Add(new StructureItem(p.Substring(2)));
                    break;
                case 20:
                    DorveroMenu.Add(new ParameterMenuItem(p.Substring(2)));
                    break;
                default:
                    Dorvero.Core.Debugging.Log.GetInstance().Message($"#LogicDorveroParameter | Form Id:{AktivUnit.Form.Type} Function not found ");
                    break;
            }
        }

        private void SaveKeyValues(string p)
        {
            // The key is the first five characters, slash included, and the values start at index
            // 6, skipping the character at index 5. For example "/comp=A,B" gives key "/comp" and
            // values A and B. A segment shorter than six characters throws
            // ArgumentOutOfRangeException from Substring.
            string key = p.Substring(0, 5);
            string[] values = p.Substring(6).Split(',');

            switch (key)
            {
                // "/ligh" is accepted and ignored, so it is not logged as not implemented.
                case "/ligh":
                    break;
                case "/comp":
                    Company = new ParameterCompany(values);
                    break;
                case "/prio":
                    Priority = new ParameterPriority(values);
                    break;
                // "/docm", "/syst", "/zone", "/dom=" and "/ques" take the raw remainder rather
                // than the comma-split values.
                case "/docm":
                    Document = new pDocument(p.Substring(6));
                    break;
                case "/syst":
                    System = new pSystem(p.Substring(6));
                    break;
                case "/vers":
                    Version = new pVersion(values);
                    break;
                case "/char":
                    Char = new pChar(values);
                    break;
                case "/zone":
                    _timeZone = p.Substring(6);
                    break;
                case "/form":

                    // The current unit's layout is finished before the new unit is appended,
                    // because AktivUnit moves to the new unit right after.
                    if (Uint.Count() > 0)
                    {
                        SetAktivY();
                        SetNewXY();
                    }

                    Uint.Add(new pForm(values));
                    AktivUnit = Uint.Last();
                    // For type 3 forms, the shared cookie collection is updated unless the compose
                    // header action is "/get =" or "/put =". SaveAndRemoveCookie runs before
                    // splitting, so DorveroCookie already holds this payload's cookie.
                    // ComposeLogic must already be set, as the byte constructor does.
                    if (Uint.Last().Form.Type == 3 && (ComposeLogic.Header.Action != "/get =" && ComposeLogic.Header.Action != "/put =")) CommunicationLogic.CookieColliection.Update(DorveroCookie);

                    break;
                case "/butt":
                    // Segments that need a unit before any '/form' create a blank pForm unit to
                    // attach to.
                    if (AktivUnit == null) { Uint.Add(new pForm()); AktivUnit = Uint.Last(); }
                    AktivUnit.Buttons.Add(new ParameterButton(p.Substring(6)));
                    break;
                case "/tab ":
                    // SaveTabs and SaveCtrl write to AktivUnit without creating a default unit, so
                    // a unit must come first.
                    SaveTabs(p.Substring(6));
                    break;
                case "/ctrl":
                    SaveCtrl(p.Substring(6));
                    break;
                case "/mess":
                    if (AktivUnit == null) { Uint.Add(new pForm()); AktivUnit = Uint.Last(); }
                    AktivUnit.Message = new ParameterMessage(values);
                    break;
                case "/test":
                    SaveTest(p.Substring(6));
                    break;

                case "/page":
                    if (AktivUnit == null) { Uint.Add(new pForm()); AktivUnit = Uint.Last(); }
                    AktivUnit.Page = new pPage(values);
                    break;
                case "/web ":
                    if (AktivUnit == null) { Uint.Add(new pForm()); AktivUnit = Uint.Last(); }
                    AktivUnit.Web = SetWeb(values);
                    break;
                case "/dom=":
                    domain = p.Substring(6);
                    break;
                case "/cond":
                    SetCondTable(values);
                    break;
                case "/ques":
                    // Question values are split on tabs rather than commas.
                    Question = new qQuestion(p.Substring(6).Split('\t'));
                    break;
                case "/mebi":
                    Mebi = new pMebi(values);
                    break;
                case "/lati":
                    Values.LatiCode = p.Substring(6).GetColorInt(int.MinValue, int.MaxValue);
                    break;
                default:
                    Log dlog = Log.GetInstance();
                    dlog.Message("[Not Implemented: " + key + "]");
                    break;
            }
        }

        /// <summary>
        /// CoreDaten übernehmen ohen Monitor Zustände
        /// </summary>
        /// <param name="newParameter"></param>
        public void UpdateCoreData(LogicDorveroParameter newParameter)
        {
            //All CoreData NOT Form monitoring

            Company = newParameter.Company;
            // Copies the header data, PAR, CondValue, ComposeLogic, the cookie and the active
            // unit's tab, ctrl, message, page, web and form from newParameter. This instance's
            // fields, buttons and lists are kept. Both instances need an active unit.
            Priority = newParameter.Priority;
            Document = newParameter.Document;
            System = newParameter.System;
            Version = newParameter.Version;
            Char = newParameter.Char;

            AktivUnit.tab = newParameter.AktivUnit.tab;
            AktivUnit.ctrl = newParameter.AktivUnit.ctrl;
            AktivUnit.Message = newParameter.AktivUnit.Message;
            AktivUnit.Page = newParameter.AktivUnit.Page;
            AktivUnit.Web = newParameter.AktivUnit.Web;
            AktivUnit.Form = newParameter.AktivUnit.Form;

            PAR = newParameter.PAR;
            CondValue = newParameter.CondValue;
            ComposeLogic = newParameter.ComposeLogic;
            DorveroCookie = newParameter.DorveroCookie;
        }


        private void SetCondTable(string[] values)
        {
            // Appends one pCond per comma-separated value; entries accumulate across repeated
            // '/cond' segments.
            foreach (string condStr in values)
            {
                CondValue.Add(new pCond(condStr));
            }
        }

        private pWeb SetWeb(string[] values)
        {
            // The string array is passed as the params argument array, so {0} takes values[0]:
            // "main" gives "/gui/main.htm". An empty array throws FormatException.
            return new pWeb(string.Format("/gui/{0}.htm", values));
        }

        private void SaveTest(string p)
        {
            string[] tstValues = p.Split(',');

            // PAR is the first number, or 0 when it cannot be parsed. PAR2 stays -1 unless PAR is
            // 9. In that case PAR becomes 9000 plus the second number minus one, so "9,3" gives
            // PAR2 2 and PAR 9002, and a lone "9" throws IndexOutOfRangeException.
            PAR = GetIntValue(tstValues[0]);

            PAR2 = -1;
            if (PAR == 9)
            {
                PAR *= 1000;
                PAR2 = GetIntValue(tstValues[1]) - 1;
                PAR += PAR2;
            }
        }

        private int GetIntValue(string s)
        {
            int i;
            // Non-numeric, empty or overflowing text gives 0.
            if (!int.TryParse(s, out i))
            { i = 0; }
            return i;
        }

        private void SaveTabs(string p)
        {
            // Each comma-separated entry becomes one ParameterTab on the active unit.
            string[] tabs = p.Split(',');
            foreach (string tabiIndexString in tabs)
            {
                AktivUnit.tab.Add(new ParameterTab(tabiIndexString));
            }
        }

        private void SaveCtrl(string p)
        {
            // Entries are split on ')'. The first entry starts with two prefix characters and
            // later ones with a leading comma, so three; these are skipped before the comma-split
            // values go to pCtrl. For example "(x1,2),(x3,4)" gives the values 1,2 and 3,4, and
            // the empty tail is skipped.
            string[] ctrl = p.Split(')');
            foreach (string ctrlItem in ctrl)
            {
                if (string.IsNullOrEmpty(ctrlItem))
                {
                    continue;
                }

                int offset = 2;
                if (ctrlItem[0] == ',') offset = 3;

                string[] values = ctrlItem.Substring(offset).Split(',');
                AktivUnit.ctrl.Add(new pCtrl(values));
            }
        }

        private void SaveCookie()
        {
            // Copies every byte from the "/cook=" position to the end of BContants, marker
            // included, into DorveroCookie.
            int index = SContants.IndexOf("/cook=");
            if (index < 0) return;

            // For example, 100 bytes with the marker at 60 copy 40 bytes.
            int length = BContants.Length - index;

            byte[] cookie = new byte[length];
            int cookieIndex = 0;
            for (int i = index; i < BContants.Length; i++)
            {
                cookie[cookieIndex] = BContants[i];

                cookieIndex++;
            }
            DorveroCookie = cookie;
        }


        private void SaveAndRemoveCookie()
        {
            int index = SContants.IndexOf("/cook=");
            if (index < 0)
                return;
            //Cookie extract
            SaveCookie();
            // Only the string is truncated; BContants keeps the full payload, cookie included.
            SContants = SContants.Substring(0, index);
        }




        /// <summary>
        /// Set the refresh mode on or off
        /// </summary>
        public void SetAutoUpdate(bool autoUpdate)
        {
            // These setters are the only writers of the flags behind AutoUpdate, AdvancedDataSwich
            // and ResetFilter; parsing never changes them.
            _autoUpdate = autoUpdate;
        }

        /// <summary>
        /// Set the advanced data switch
        /// </summary>
        public void SetAdvancedDataSwich(bool swich)
        {
            _advancedDataSwich = swich;
        }

        /// <summary>
        /// Set the reset filter switch
        /// </summary>
        public void SetResetFilterSwich(bool swich)
        {
            _resetFilter = swich;
        }






        #endregion
    }
}
