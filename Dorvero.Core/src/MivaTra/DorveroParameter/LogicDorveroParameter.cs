using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Dorvero.Core.Communication;
using Dorvero.Core.Constants;
using Dorvero.Core.Debugging;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.DocumentStructure.Library;
using Dorvero.Core.MivaTra.GreenPage;
using Dorvero.Core.MivaTra.GroupStructure.Library;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.SchedulingBoard;

namespace Dorvero.Core.MivaTra.DorveroParameter
{
    public class LogicDorveroParameter
    {
        /// <summary>initialisiert eine Instanz des <see cref="LogicDorveroParameter"/>-Objekts</summary>
        public LogicDorveroParameter()
        {
        }


        public LogicDorveroParameter(LogicCompose composeLogic, byte[] bytedata)
        {
            ComposeLogic = composeLogic;
            BContants = bytedata;
            SContants = DorveroEncoding.ByteArrayToStr(BContants);

            Uint = new UintCollection(this);
            ListItems = new ParameterListItemCollection(this);
            SchedulingCollection = new SchedulingCollection(this);
            SplitContants();
            
        }

        /// <summary>initialisiert eine Instanz des <see cref="LogicDorveroParameter"/>-Objekts und benutzt die übergebenen Argumente für die Eigenschaften <see cref="Action"/>, <see cref="CyranexMenu"/> und <see cref="SearchKey"/></summary>
        /// <param name="action">gibt an welche Dradetec-Transaktion gestartet wird</param>
        /// <param name="pMenu">übergibt einen <see cref="ParameterMenuItem"/>-Objekt, welches für die erweiterte Volltextsuche benutzt wird</param>
        /// <param name="searchKey">übergibt eine <see cref="String"/> welcher als Suchwort für die erweiterte Volltextsuche benutzt wird</param>
        public LogicDorveroParameter(string action, ParameterMenuItem pMenu, string searchKey)
        {
            Action = action;
            CyranexMenu = pMenu;
            SearchKey = searchKey;
        }

        public LogicCompose ComposeLogic { get; set; }

        public LogicGreenPage GreenPage { get; private set; }

        public object Tag { get; set; }

        public List<ParameterMenuItem> DorveroMenu { get; } = new List<ParameterMenuItem>();

        public ParameterListItemCollection ListItems { get; }

        /// <summary>
        ///     Gibt die kodierten CYRANEX3-Daten als String zurück
        /// </summary>
        private string SContants { get; set; }

        /// <summary>
        ///     Gibt die kodierten CYRANEX3-Daten als Byte-Array zurück
        /// </summary>
        public byte[] BContants { get; set; }

        /// <summary>
        ///     die zuletzt verarbeitete Form
        /// </summary>
        public ParameterUint AktivUnit
        {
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
            set { UintId = Uint.IndexOf(value); }
        }

        /// <summary>
        ///     Enthält alle für die Skalierung der einzelnen Felder notwendigen Daten
        /// </summary>
        public UintCollection Uint { get; }

        /// <summary>
        ///     Enthält den Value der <see cref="ParameterCookie" /> des /form-Objekts welches von Cyranex3 zurückgegeben wurde, um
        ///     einen Fehler zu behandeln
        /// </summary>
        public byte[] DorveroCookie { get; set; }

        /// <summary>
        ///     Enthält die Firmendaten der ersten /comp-Message
        /// </summary>
        public ParameterCompany Company { get; set; }

        /// <summary>
        ///     Enthält die Bereichsdaten der ersten /prio-Message
        /// </summary>
        public ParameterPriority Priority { get; set; }

        /// <summary>
        ///     Enthält die letzten Belegdaten der /docm-Message
        /// </summary>
        public pDocument Document { get; set; }

        /// <summary>
        ///     Enthält die aktuellen allgemeingültigen Systemparameter nach der verarbeitung der ersten /syst-Message
        /// </summary>
        public pSystem System { get; set; }

        /// <summary>
        ///     Enthält die aktuellen Versionsparameter nach der erstmaligen Verarbeitung einer /vers-Message
        /// </summary>
        public pVersion Version { get; set; }

        /// <summary>
        ///     Enthält die schriftartsspezifische Daten nach der erstmaligen Verarbeitung einer /char-Message
        /// </summary>
        public pChar Char { get; set; }

        public string TimeZone
        {
            get { return _timeZone; }
        }

        public string AllFormMessage
        {
            get
            {
                var s = string.Empty;
                foreach (var theForm in Uint)
                {
                    if (s.Length > 0)
                    {
                        s += Environment.NewLine;
                    }
                    if (theForm.Message != null)
                    {
                        s += $"{theForm.Form.Number}: {theForm.Message.Message}";
                    }
                }
                return s;
            }
        }

        /// <summary>
        ///     Gibt die letzte in Cyranex3 ausgelöste Fehlermeldungen in einem einzigen String zurück
        /// </summary>
        public string AllErrors
        {
            get
            {
                var errorList = AktivUnit.Fields.GetErrorMessagesFieldList();
                var allErrorsString = string.Empty;
                foreach (var fieldErrorMessage in errorList)
                {
                    allErrorsString += allErrorsString.Length > 0 ? Environment.NewLine + fieldErrorMessage.E : fieldErrorMessage.E;
                }
                return allErrorsString;
            }
        }

        /// <summary>
        ///     gibt die erste Fehlermeldung des Formulars zurück
        /// </summary>
        public string FirstErrorMessage
        {
            get
            {
                if (AktivUnit.Message != null && AktivUnit.Message.ShortMessage == 2)
                {
                    if (AktivUnit.Fields.Count > 0)
                    {
                        return AktivUnit.Fields.First().Value;
                    }
                    return AktivUnit.Message.Message;
                }

                var field = AktivUnit.Fields.GetErrorMessagesFieldList();
                return field.Count == 0 ? string.Empty : field.First().E;
            }
        }

        /// <summary>
        ///     Gibt wahr zurück bei einer solchen cyranex-Unitmessage, welche als Login-Formular dient
        /// </summary>
        public bool LoginForm
        {
            get
            {
                if (AktivUnit.Form.Type == 3 &&
                    ((AktivUnit.Form.Number == 967) || (AktivUnit.Form.Number == 964)))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///     Gibt wahr zurück wenn eine Fehlermeldung in dieser Form vorhanden ist
        /// </summary>
        public bool HasError
        {
            get
            {
                if (AktivUnit.Message == null) return false;
                if (AktivUnit.Message.Rollback > 0) return true;
                return false;
            }
        }

        /// <summary>
        ///     Gibt alle aktiven Variablen auf der zurzeit aktiven Maske als String zurück
        /// </summary>
        public string Ctrl
        {
            get
            {
                var ctrlString = string.Empty;
                foreach (var c in AktivUnit.ctrl)
                {
                    ctrlString = ctrlString + c.Value + ",";
                }
                if (!string.IsNullOrEmpty(ctrlString)) return ctrlString.Substring(0, ctrlString.Length - 1);
                return string.Empty;
            }
        }

        /// <summary>
        ///     dieser Wert enthält den eingestellten Benutzernamen im Loginformular
        ///     <para>falls kein Login-Formular aktiv ist ist die Rückgabe <see langword="null" /></para>
        /// </summary>
        public string UserName
        {
            get
            {
                if ((AktivUnit.Form.Number == 964) && (AktivUnit.Fields[4].LoadValue != AktivUnit.Fields[5].Value))
                {
                    return AktivUnit.Fields[5].Value;
                }
                return null;
            }
        }

        /// <summary>
        ///      dieser Wert enthält den eingestellten Password im Loginformular
        ///     <para>falls kein Login-Formular aktiv ist ist die Rückgabe <see langword="null" /></para>
        /// </summary>
        public string Password
        {
            get
            {
                switch (AktivUnit.Form.Number)
                {
                    case 967:
                        return AktivUnit.Fields[3].Value;
                    case 964:
                        if ((AktivUnit.Fields[2].LoadValue != AktivUnit.Fields[3].Value) )
                        {
                            return AktivUnit.Fields[3].Value;
                        }
                        break;

                }
                return null;
            }
        }

        /// <summary>
        /// Enthält bei aktiven Loginscreen ein <see cref="KeyAccount"/> Object wenn die Zugangsdaten angegeben wurden 
        /// </summary>
        public KeyAccount KeyAccount
        {
            get
            {
                return new KeyAccount(UserName, Password);
            }
        }

        private bool MebiScreen
        {
            get
            {
                if (AktivUnit.Fields.FormDataField == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///     Gibt wahr zurück wenn die Message der aktiven Form die Kurzmeldung 4 enthält
        /// </summary>
        public bool T02Error
        {
            get
            {
                if (AktivUnit.Message == null) return false;
                if (AktivUnit.Message.ShortMessage != 4) return false;
                return true;
            }
        }

        /// <summary>
        ///     Gibt die Belegnummer der aktiven Form zurück
        /// </summary>
        public string GetDocumentNumer()
        {
            var documentNumber = string.Empty;
            if (AktivUnit.Message?.ShortMessage == 2)
            {
                documentNumber = Functions.Between(AktivUnit.Fields[8].Value, "(", ")");
            }
            else
            {
                documentNumber = AktivUnit.Fields.PrimaryKey;
            }
            return documentNumber;
        }

        /// <summary>
        /// Enthält die Daten für die an der Unit verwendeten Kalenderdaten, 
        /// <para>jedoch nur wenn die Unit 16 ohne Formularnummer 614 also Calendar verwendet</para>
        /// </summary>
        public List<pCalendar> CalendarItems { get; } = new List<pCalendar>();
        /// <summary>
        /// Enthält die Mitarbeiterdaten wenn die Unit 16-614 also Mitarbeiter verwendet
        /// </summary>
        public List<pEmployee> EmployeeItems { get; } = new List<pEmployee>();
        /// <summary>
        /// Enthält die Strukturdaten wenn die Unit den Formtyp 18 verwendet
        /// </summary>
        public List<StructureItem> StructureItem { get; } = new List<StructureItem>();

        public GroupStructureCollection GroupStructureItems { get; } = new GroupStructureCollection();
        /// <summary>
        ///     Enthält die /cond-Message Datenobjekte
        /// </summary>
        public List<pCond> CondValue = new List<pCond>();

        private CommunicationLogic CommunicationLogic { get; } = CommunicationLogic.GetInstance();
        /// <summary>
        ///     Enthält einen Wert, welche Nr vom T04- bearbeitet wird (21 und mehr für Cyranex nicht notwendig)
        /// </summary>
        public int PAR { get; set; }

        /// <summary>
        ///     Enthält einen weiteren Wert, welcher in manchmal auch benötigt wird
        /// </summary>
        public int PAR2 { get; set; }

        /// <summary>
        ///     Enthaelt eine Datenstruktur, welche zum Anzeigen eines Tagesplanes benutzt wird
        /// </summary>
        public SchedulingCollection SchedulingCollection { get; }

        /// <summary>
        ///     Enthaelt einen Transaktion-Parameter von einem <see cref="ParameterMenuItem" /> vom statischen CyranexMenu
        /// </summary>
        public ParameterMenuItem CyranexMenu { get; set; }

        /// <summary>
        ///     Enthaelt einen Suchwort für die erweiterte Volltextsuche
        /// </summary>
        public string SearchKey { get; set; }

        /// <summary>
        ///     Gibt den Beschreibungstext zu einer Piromessage zurück, welche den Documentstatus enthält
        ///     Die für die Methode benötigten /form-Messages wurden also vorher in die Klasse geladen/geparsed
        /// </summary>
        public string Description
        {
            get
            {
                try
                {
                    if (AktivUnit.Form.Type == 3 && AktivUnit.Form.Number == 129 || AktivUnit.Form.Type == 12)
                    {
                        return Title;
                    }
                    if (AktivUnit.Fields == null)
                    {
                        return string.Empty;
                    }
                    var thePrimaryField = AktivUnit.Fields.PrimaryField?.G != 13
                        ? AktivUnit.Fields.PrimaryKey
                        : AktivUnit.Fields.PrimaryKeyAsPasswordProtected;
                    return AktivUnit.Fields.Count < 3
                        ? thePrimaryField
                        : AktivUnit.Fields[2].Value.TrimEnd() + ": " +
                          thePrimaryField;
                }
                catch (NullReferenceException nullReferenceException)
                {
                    Log.GetInstance().Message(nullReferenceException.Message);
                    throw new NullReferenceException("DORVERO Data", nullReferenceException);
                }
            }
        }

        /// <summary>
        ///     Gibt den Beschreibungstext mit Systembetrieb und Firmenbezeichnung zu der Piromessage
        /// </summary>
        public string Title
        {
            get
            {
                if (AktivUnit.Form.Type == 3 && AktivUnit.Form.Number == 129 || AktivUnit.Form.Type == 12)
                {
                    return string.Format("{0}@{1}: {2:D4}", Priority.Description.TrimEnd(), Company.Name.TrimEnd(), Priority.Number);
                }
                if (AktivUnit.Fields == null || AktivUnit.Fields.Count < 2)
                {
                    return AktivUnit.Fields.PrimaryField?.G != 13
                        ? AktivUnit.Fields.PrimaryKey
                        : AktivUnit.Fields.PrimaryKeyAsPasswordProtected;
                }
                return Priority.Description.TrimEnd() + "@" + Company.Name.TrimEnd() + ": " + Description;
            }
        }

        /// <summary>
        ///     Gibt nur die Firmenbezeichnung an
        /// </summary>
        public string CompanyTitle =>
            Priority.Description.TrimEnd() + "@" + Company.Name.TrimEnd();

        public bool HasPopUp => PopUpMessage != null;

        /// <summary>
        ///     Die letzte Form ist eine Rollbackmaske
        /// </summary>
        public bool Rollback
        {
            get
            {
                if (AktivUnit.Message == null)
                {
                    return false;
                }
                return AktivUnit.Message.Rollback > 0;
            }
        }

        public bool AutoUpdate => _autoUpdate;

        public bool AdvancedDataSwich => _advancedDataSwich;

        public bool ResetFilter => _resetFilter;

        private void SplitContants()
        {
            SaveAndRemoveCookie();
            foreach (var variable in SContants.Split('\0'))
            {
                if (variable.Length == 0) continue;
                if (variable[0] != '/' && variable[0] != '(') continue;
                if (variable[0] == '/')
                {
                    SaveKeyValues(variable);
                }
                else if (variable[0] == '(' && variable[1] == ')')
                {
                    SaveListValues(variable);
                }
                else if (variable[0] == '(' && variable[1] != ')')
                {
                    AktivUnit.Fields.Add(new ParameterField(variable, AktivUnit));
                }
            }
            SetAktivY();
            SetNewXY();
        }

        /// <summary>
        ///     Berechnet Max-X Bereich nach Prüfung aller Maskenelementen wenn BreitMaxX höher ist als die Feldposition, oder die
        ///     LegthMax gt ist
        /// </summary>
        private void SetNewXY()
        {
            if (AktivUnit == null || AktivUnit.Fields == null || AktivUnit.Fields.Count == 0)
            {
                return;
            }
            var xMin = AktivUnit.Form.MaxX;
            var yMin = AktivUnit.Form.MaxY;
            var xMax = 0;
            var yMax = 0;
            foreach (var cyranexFeld in AktivUnit.Fields)
            {
                if (xMin > cyranexFeld.X)
                {
                    xMin = cyranexFeld.X;
                }
                if (yMin > cyranexFeld.Y)
                {
                    yMin = cyranexFeld.Y;
                }
                if (xMax < cyranexFeld.X + cyranexFeld.ExternalLength &&
                    cyranexFeld.ExternalLength < AktivUnit.Form.MaxX)
                {
                    xMax = cyranexFeld.X + cyranexFeld.ExternalLength;
                }
                if (yMax < cyranexFeld.Y)
                {
                    yMax = cyranexFeld.Y;
                }
                if (cyranexFeld.ExternalLength <= AktivUnit.Form.MaxX && cyranexFeld.InternalLength != 1600) continue;
                var thLevel = cyranexFeld.Y + (int)Math.Ceiling(cyranexFeld.ExternalLength / (double)AktivUnit.Form.MaxX);
                yMax = thLevel > AktivUnit.Form.MaxY ? AktivUnit.Form.MaxY : thLevel;
            }
            if (MebiScreen == false)
            {
                yMax = AktivUnit.Form.MaxY;
            }
            AktivUnit.Form.SetBounds(xMin, yMin, xMax + 1, yMax);
            AktivUnit.Form.MaxX = xMax + 1;
        }

        /// <summary>
        /// berechnet die Bildschirmhöhe es soll hier dazu kommen das bei progressiv geladenen Bildschirmglieder die
        /// letzte Y-Position bis zu diesem Zeitpunkt genommen werden soll
        /// <para>
        ///     dies ist dafür gedacht das progressive Bildschirme entstehen die sich mit zunehmendem Inhalt der jeweiligen Unit auch erweitern soll
        /// </para>
        /// </summary>
        private void SetAktivY()
        {
            if (AktivUnit == null || AktivUnit.Fields == null || AktivUnit.Fields.Count == 0)
            {
                return;
            }
            var yMax = 0;
            if (MebiScreen == false)
            {
                return;
            }
            var theLastField = AktivUnit.Fields.Last();
            if (theLastField.ExternalLength > AktivUnit.Form.MaxX ||
                theLastField.InternalLength >= 1600)
            {
                var thYLevel = theLastField.Y - 1 +
                               (int)Math.Ceiling(theLastField.ExternalLength / (double)AktivUnit.Form.MaxX)
                               + yMax;
                AktivUnit.Form.MaxY = thYLevel;
            }
            else
            {
                AktivUnit.Form.MaxY = theLastField.Y + yMax;
            }
        }
        /// <summary>
        ///     Sortiert je nach <see cref="AktivUnit"/>-Formtype die nach der Form kommenden mit <see langword="( )" /> codierten
        ///     Messages in die entsprechende Liste
        /// <para>
        ///     Das Rückgabeobjekt von Cyranex für Feldbasierte Zusatzdaten wird nicht in dieser Methode ausgewertet
        /// </para>
        ///<para><see cref="pEmployee"/></para> 
        ///<para><see cref="pCalendar"/></para>
        ///<para><see cref="GreenPage"/></para>
        ///<para><see cref="StructureItem"/></para>
        ///<para><see cref="GroupStructureItems"/></para>
        ///<para><see cref="DorveroMenu"/></para>
        ///<para><see cref="SchedulingCollection"/></para>
        ///<para><see cref="ParameterListItem"/></para>
        ///<exception cref="System.ArgumentNullException">Beim Parsen für FormTypes (20) kann es zu dieser Exception kommen</exception>
        ///<exception cref="System.IndexOutOfRangeException"></exception>
        /// <param name="p">Ein Teilstring gefiltert nach der codierte CyranexMessage mit <see langword="( )" /></param>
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
                    if (GreenPage == null)
                    {
                        GreenPage = new LogicGreenPage(this);
                    }
                    GreenPage.Items.Add(p.Substring(2));
                    break;
                case 16:
                    if (AktivUnit.Form.Number == 614)
                    {
                        EmployeeItems.Add(new pEmployee(p.Substring(2)));
                    }
                    else
                    {
                        CalendarItems.Add(new pCalendar(p.Substring(2)));
                    }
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
                case 34:
                    SchedulingCollection.Add(p.Substring(2));
                    break;
                case 90:
                    ListCollection.Add(new ParameterDorveroListItem(p.Substring(2)));
                    break;
                default:
                    Log.GetInstance()
                        .Message(
                            $"#LogicDorveroParameter | Form Id:{AktivUnit.Form.Type} Function not found ");
                    break;
            }

        }

        public ParameterDorveroListItemCollection ListCollection { get; } = new ParameterDorveroListItemCollection();

        /// <summary>
        ///     Sortiert alle <see langword="/xxxx=" /> zugeordnete Parameter in die richtige BezugsKlasse-Property oder
        ///     Collection|List ein
        /// </summary>
        /// <param name="p">Ein Teilstring gefiltert nach der codierte CyranexMessage mit der Form </param>
        private void SaveKeyValues(string p)
        {
            var variable = p.Substring(0, 5);
            var s = p.Substring(6).Split(',');
            if (variable != null)
            {
                switch (variable)
                {
                    case "/ligh":
                        break;
                    case "/lati":
                        Values.LatiCode = p.Substring(6).GetColorInt(int.MinValue, int.MaxValue);
                        break;
                    case "/comp":
                        Company = new ParameterCompany(s);
                        break;
                    case "/prio":
                        Priority = new ParameterPriority(s);
                        break;
                    case "/docm":
                        Document = new pDocument(p.Substring(6));
                        break;
                    case "/syst":
                        System = new pSystem(p.Substring(6));
                        break;
                    case "/vers":
                        Version = new pVersion(s);
                        break;
                    case "/char":
                        Char = new pChar(s);
                        break;
                    case "/zone":
                        _timeZone = p.Substring(6);
                        break;
                    case "/form":
                        if (Uint.Count() > 0)
                        {
                            SetAktivY();
                            SetNewXY();
                        }
                        Uint.Add(new pForm(s));
                        AktivUnit = Uint.Last();
                        if (Uint.Last().Form.Type == 3 && ComposeLogic.Header.Action != "/get =" &&
                            ComposeLogic.Header.Action != "/put =")
                        {
                            CommunicationLogic.CookieColliection.Update(DorveroCookie);
                        }
                        break;
                    case "/butt":
                        if (AktivUnit == null)
                        {
                            Uint.Add(new pForm());
                            AktivUnit = Uint.Last();
                        }
                        AktivUnit.Buttons.Add(new ParameterButton(p.Substring(6)));
                        break;
                    case "/tab ": //*/tab =
                        SaveTabs(p.Substring(6));
                        break;
                    case "/ctrl": //*/ctrl=
                        SaveCtrl(p.Substring(6));
                        break;
                    case "/mess":
                        if (AktivUnit == null)
                        {
                            Uint.Add(new pForm());
                            AktivUnit = Uint.Last();
                        }
                        AktivUnit.Message = new ParameterMessage(s);
                        break;
                    case "/popu":
                        PopUpMessage = new ParameterPopUpMessage(s);
                        break;
                    case "/test":
                        SaveTest(p.Substring(6));
                        break;
                    case "/page":
                        if (AktivUnit == null)
                        {
                            Uint.Add(new pForm());
                            AktivUnit = Uint.Last();
                        }
                        AktivUnit.Page = new pPage(s);
                        break;
                    case "/web ":
                        if (AktivUnit == null)
                        {
                            Uint.Add(new pForm());
                            AktivUnit = Uint.Last();
                        }
                        AktivUnit.Web = SetWeb(s);
                        break;
                    case "/dom=":
                        domain = p.Substring(5);
                        break;
                    case "/cond":
                        SetCondTable(s);
                        break;
                    case "/ques":
                        Question = new qQuestion(p.Substring(6).Split('\t'));
                        break;
                    case "/mebi":
                        Mebi = new pMebi(s);
                        break;
                    default:
                        Log.GetInstance().Message("[Not Implemented: " + variable + "]");
                        break;
                }
            }
        }

        /// <summary>
        /// Aktualisiert bestimmte globale Parameter aufgrund eines anderen <see cref="LogicDorveroParameter"/> Objekts
        /// </summary>
        /// <param name="newParameter"></param>
        public void UpdateCoreData(LogicDorveroParameter newParameter)
        {
            this.Company = newParameter.Company;
            this.Priority = newParameter.Priority;
            this.Document = newParameter.Document;
            this.System = newParameter.System;
            this.Version = newParameter.Version;
            this.Char = newParameter.Char;
            this.PopUpMessage = newParameter.PopUpMessage;
            this.AktivUnit.tab= newParameter.AktivUnit.tab;
            this.AktivUnit.ctrl = newParameter.AktivUnit.ctrl;
            this.AktivUnit.Message = newParameter.AktivUnit.Message;
            this.AktivUnit.Page = newParameter.AktivUnit.Page;
            this.AktivUnit.Web = newParameter.AktivUnit.Web;
            this.AktivUnit.Form = newParameter.AktivUnit.Form;
            this.PAR = newParameter.PAR;
            this.CondValue = newParameter.CondValue;
            this.ComposeLogic = newParameter.ComposeLogic;
            this.DorveroCookie = newParameter.DorveroCookie;
        }

        /// <summary>
        ///     Wird beim Parsen der CyranexMess-Daten aufgerufen
        /// </summary>
        /// <exception cref="System.ArgumentException"></exception>
        /// <exception cref="System.ArgumentNullException">Beim Parsen für FormTypes (20) kann es zu dieser Exception kommen</exception>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        /// <param name="values">Ein Teilstring von FormMessageValues</param>
        private void SetCondTable(string[] values)
        {
            foreach (var theFor in values)
            {
                CondValue.Add(new pCond(theFor));
            }
        }

        private pWeb SetWeb(string[] values)
        {
            return new pWeb(string.Format("/gui/{0}.htm", values));
        }

        /// <summary>
        ///     Wird beim Parsen der CyranexMess-Daten aufgerufen
        /// </summary>
        /// <exception cref="System.ArgumentException">
        ///     <paramref name="p" /> hat keinen gültigen Wert
        /// </exception>
        /// <exception cref="System.ArgumentNullException">Beim Parsen für FormTypes (20) kann es zu dieser Exception kommen</exception>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        /// <param name="p">Ein Teilstring von FormMessageValues</param>
        private void SaveTest(string p)
        {
            var formArgs = p.Split(',');
            PAR = GetIntValue(formArgs[0]);
            PAR2 = -1;
            if (PAR == 9)
            {
                PAR *= 1000;
                PAR2 = GetIntValue(formArgs[1]) - 1;
                PAR += PAR2;
            }
        }

        private int GetIntValue(string s)
        {
            if (!int.TryParse(s, out var result))
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        ///     Wird beim Parsen der CyranexMess-Daten aufgerufen
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Beim Parsen für FormTypes (20) kann es zu dieser Exception kommen</exception>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        /// <param name="p">Ein Teilstring von FormMessageValues</param>
        private void SaveTabs(string p)
        {
            foreach (var formArgs in p.Split(','))
            {
                AktivUnit.tab.Add(new ParameterTab(formArgs));
            }
        }

        /// <summary>
        ///     Wird beim Parsen der CyranexMess-Daten aufgerufen
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Beim Parsen für FormTypes (20) kann es zu dieser Exception kommen</exception>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        /// <param name="p">Ein Teilstring von FormMessageValues</param>
        private void SaveCtrl(string p)
        {
            foreach (var s in p.Split(')'))
            {
                if (string.IsNullOrEmpty(s)) continue;
                var i = 2;

                if (s[0] == ',')
                {
                    i = 3;
                }
                var variable = s.Substring(i).Split(',');
                AktivUnit.ctrl.Add(new pCtrl(variable));
            }
        }

        /// <summary>
        ///     Trennt die eigentlichen Daten vom Meracookie-String
        /// </summary>
        private void SaveCookie()
        {
            var index = SContants.IndexOf("/cook=", StringComparison.Ordinal);
            if (index < 0)
            {
                return;
            }
            var ubyt = new byte[BContants.Length - index];
            var sum = 0;
            for (var i = index; i < BContants.Length; i++)
            {
                ubyt[sum] = BContants[i];
                sum++;
            }
            DorveroCookie = ubyt;
        }

        /// <summary>
        ///     Trennt die eigentlichen Daten vom Meracookie-String und entfernt den Cookie aus den Daten.
        /// </summary>
        private void SaveAndRemoveCookie()
        {
            var index = SContants.IndexOf("/cook=", StringComparison.Ordinal);
            if (index < 0)
            {
                return;
            }
            SaveCookie();
            SContants = SContants.Substring(0, index);
        }

        /// <summary>
        /// Hier wird abhängig von "fetchmask" der Timer mit der Auto-Updatefunktion für ganz bestimmte Formulare kontrolliert
        /// 
        /// </summary>
        /// <param name="autoUpdate"></param>
        public void SetAutoUpdate(bool autoUpdate)
        {
            _autoUpdate = autoUpdate;
        }

        /// <summary>
        /// Aktiviert das Wechseln zu den erweiterten Daten über die Volltextsuche mit einem Klick der rechten Maustaste auf das jeweilige Item
        /// </summary>
        /// <param name="swich"></param>
        public void SetAdvancedDataSwich(bool swich)
        {
            _advancedDataSwich = swich;
        }

        /// <summary>
        /// Gibt den Wert der die Filtereinstellungen beim Fetchen von Daten setzt
        /// </summary>
        /// <param name="swich"></param>
        public void SetResetFilterSwich(bool swich)
        {
            _resetFilter = swich;
        }

        private int UintId;
        private string domain;
        private bool _autoUpdate;
        private string _timeZone;
        private bool _advancedDataSwich;
        private bool _resetFilter;
        public string Action;
        public ParameterPopUpMessage PopUpMessage { get; set; }
        public pMebi Mebi { get; set; }
        public qQuestion Question { get; set; }

        public LogicDorveroParameter Sender { get; set; }
        public string SenderTag { get; set; }
    }

    public class ParameterDorveroListItem
    {
        public string Line { get; }

        public ParameterDorveroListItem(string line)
        {
            Line = line;
        }
    }

    public class ParameterDorveroListItemCollection : List<ParameterDorveroListItem>
    {

    }

    public class ParameterPopUpMessage
    {
        public string Message { get; set; }

        public ParameterPopUpMessage(string[] values)
        {
            Message = values[0].ConvertDorveroString();
        }
    }
}
