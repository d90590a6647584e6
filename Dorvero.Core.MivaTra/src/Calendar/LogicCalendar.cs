/*
 * Keeps calendar items in step with a source: a local calendar file read line by line or, when
 * that file is missing, each selected employee's calendar fetched through LogicMivaTra. A
 * one-second timer drives the passes. Each tick stops the timer, stamps UpdateTime, runs the pass
 * on worker tasks and restarts the timer. Lines go through AddItem and CreateOrUpdateItem, which
 * raise ItemAdded or ItemRemoved only for changed items. The first line of a source fills
 * Categorys. View settings are loaded at construction and written back by SaveSnapShotSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using System.Timers;
using Dorvero.Core.Debugging;
using Dorvero.Core.Constants;
using Dorvero.Core.Config;
using System.IO;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.Compose;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using Dorvero.Core.MivaTra.Calendar.Library;
using Dorvero.Core.MivaTra.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.Communication;
using Dorvero.Core.Constants.Library;

namespace Dorvero.Core.MivaTra.Calendar {
    public class LogicCalendar : IDisposable {

        /// <summary>
        /// Byte position in CalServerFile where the next unread line starts; it survives between
        /// ticks, so each read resumes where the last one stopped.
        /// </summary>
        private long Offset { get; set; } = 0;
        private string Buffer { get; set; } = string.Empty;
        private Log Debug { get; set; } = Log.GetInstance();

        private LogicMivaTra _logicMivaTra;
        private ItemCollection _items;
        private DorveroCategoryCollection _dorveroCategory;
        private EmployeeCollection _employees;
        private bool _preloadedSekvens;
        private System.Timers.Timer _calendarTimer;
        private DateTime _updateTime;
        private CalendarLoadViewSettings _calendarLoadViewSettings;
        private GroupFilterCollection _groupFilter;

        public FileInfo CalServerFile { get; private set; } = null;

        /// <summary>
        /// The logged-in user's id enters the employee list before saved settings are merged in, so
        /// it stays first and is not repeated. With a calendar file, GetAndAddEmployee is called
        /// without an id; otherwise each listed id is requested. The timer starts last, so the
        /// first pass begins about a second later.
        /// </summary>
        public LogicCalendar(LogicMivaTra logicMivaTra, string path){

            _logicMivaTra = logicMivaTra;
            
            _dorveroCategory = new DorveroCategoryCollection();
            _groupFilter = new GroupFilterCollection();
            _employees = new EmployeeCollection(this, logicMivaTra);
            _items = new ItemCollection();
            _calendarLoadViewSettings = new CalendarLoadViewSettings();
            
            CalServerFile = new FileInfo(path);
            
            CalendarLoadViewSettings.AddEmployees(LogicMivaTra.KeyAccount.UserId);
            LoadSnapShotSettings();

            if (CalServerFile.Exists){
                
                Employees.GetAndAddEmployee();
            
            }
            else {
                
                Employees.TotalCount = CalendarLoadViewSettings.Employees.Count;
            
                for (int i = 0; i < CalendarLoadViewSettings.Employees.Count; ++i)
                    Employees.GetAndAddEmployee(CalendarLoadViewSettings.Employees[i]);

            }

            CalendarTimer.Start();
        }

        public void Dispose()
        {
            // A pass still running starts the timer again, but its ticks then reach no handler.
            CalendarTimer.Elapsed -= GetCalendarTimer_ElapsedAsync;
            CalendarTimer.Stop();
            Employees.WhoIsOnlineTimer.Stop();
        }

        public event EventHandler<CalendarItemEventArgs> ItemAdded;
        public event EventHandler<CalendarItemEventArgs> ItemRemoved;
        public event EventHandler<EventArgs> ItemLoaded;
        
        protected virtual void OnItemAdded(CalendarItem item) {
            ItemAdded?.Invoke(this, new CalendarItemEventArgs(item));
        }

        protected virtual void OnItemRemoved(CalendarItem item){
            ItemRemoved?.Invoke(this, new CalendarItemEventArgs(item));
        }

        protected virtual void OnItemLoaded(){
            ItemLoaded?.Invoke(this, new EventArgs());
        }

        public DateTime UpdateTime { 
            get => _updateTime; 
            set => _updateTime = value; 
        }

        /// <summary>
        /// Once true, later sets are ignored, so ItemLoaded is raised at most once per instance.
        /// </summary>
        public bool PreloadedSekvens {
            get => _preloadedSekvens;
            set {
                if (_preloadedSekvens.Equals(true))
                    return;

                _preloadedSekvens = value;
                if (value.Equals(true)){
                    OnItemLoaded();
                }
            }
        }
        
        /// <summary>
        /// Created on first access with a one-second interval and disabled; the handler is attached
        /// only here.
        /// </summary>
        public System.Timers.Timer CalendarTimer {
            get {
                if (_calendarTimer == null){
                    _calendarTimer = new System.Timers.Timer {
                        Interval = 1000,
                        Enabled = false
                    };
                    _calendarTimer.Elapsed += new ElapsedEventHandler(GetCalendarTimer_ElapsedAsync);
                }
                return _calendarTimer;
            }
        }
        
        /// <summary>
        /// Filled from LogicMivaTra only while empty, so an empty result is asked for again on each
        /// access.
        /// </summary>
        public GroupFilterCollection GroupFilter{
            get {
                if (_groupFilter.Count == 0){
                    LogicMivaTra.GetGroupFilterList(_groupFilter);
                }
                return _groupFilter;
            }
        }
        
        public CalendarLoadViewSettings CalendarLoadViewSettings => _calendarLoadViewSettings;

        public ItemCollection Items{
            get {
                return _items;
            }
        }

        public EmployeeCollection Employees => _employees;

        public LogicMivaTra LogicMivaTra => _logicMivaTra;

        public DorveroCategoryCollection Categorys => _dorveroCategory;

        public string ElementerCount {
            get {
                return $"Elementer: {Items.AktivCount}";
            }
        }

        /// <summary>
        /// Until a category exists, the next source line is parsed as the category header instead
        /// of an item.
        /// </summary>
        public bool CategorysDone {
            get {
                if (Categorys.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The first line fetched is the category header when no categories exist yet, and is
        /// otherwise skipped as a parameter line; every later line goes to AddItem.
        /// </summary>
        public void GetCalendarItem(string userId){
            
            Employees.Add(userId);
            LogicDorveroParameter dataParameter = LogicMivaTra.GetDorveroCalendarByUserId(userId, 634, "TCalendar");
            bool parameterLine = true;

            foreach (pCalendar calendarLine in dataParameter.CalendarItems) {

                if (CategorysDone.Equals(false)) {

                    // Each category record needs at least two character-4 fields, or indexing
                    // field 1 throws.
                    string[] categoryHeader = calendarLine.BaseLine.Split(Convert.ToChar(7));
                    foreach (string line in categoryHeader) {
                        string[] categoryLine = line.Split(Convert.ToChar(4));
                        Categorys.Add(new DorveroCategory(categoryLine[0], categoryLine[1]));
                    }

                    parameterLine = false;
                }
                else if (parameterLine) {
                    parameterLine = false;
                }
                else
                    AddItem(calendarLine.BaseLine);

            }

            // With no item lines, the employee is added as a group of the first category, if there
            // is one.
            if (dataParameter.CalendarItems.Count <= 1 && Categorys.FirstOrDefault()?.CategoryGroups != null) {

                Employee employee = Employees.Get(userId);
                Categorys[0].CategoryGroups.Add(new DorveroCategoryItem(0, employee.Initials, employee.Name));

            }
            
        }

        public void AddItem(string value) => AddItem(value, false);
        
        /// <summary>
        /// Field 0 of the character-7 record is the item itself. Each later field i is a value for
        /// category i - 1 and is added to both the item and Categorys. ai is the text before the
        /// first character 4 of field 1, so at least two fields are required. Parsing stops at the
        /// first empty field and skips fields that start with character 4 or are a bare line break.
        /// Update true raises the event even when nothing changed.
        /// </summary>
        public void AddItem(string value, bool Update){

            string[] felts = value.Split(Convert.ToChar(7));
            string ai = GetUserIA(felts[1]);
            CalendarItem calendarItem = null;

            for (int i = 0; i < felts.Count(); ++i) {

                if (string.IsNullOrEmpty(felts[i])){
                    break;
                }

                if (felts[i][0].Equals(Convert.ToChar(4))){
                    continue;
                }
                
                if (felts[i].Equals(Environment.NewLine)) {
                    continue;
                }
                
                switch (i) {
                    case 0:
                        calendarItem = CreateOrUpdateItem(ai, felts[i]);
                        break;
                    default:
                        calendarItem.CategoryGroups.Add(new DorveroCategoryItem(i - 1, felts[i]));
                        Categorys[i - 1].CategoryGroups.Add(new DorveroCategoryItem(i - 1, felts[i]));
                        break;
                }

            }

            // The flag is cleared so an unchanged record on a later pass raises nothing.
            if (calendarItem != null && 
               (calendarItem.UpdateRequired.Equals(true) || Update.Equals(true))) {
                
                if (calendarItem.Deleted) {
                    OnItemRemoved(calendarItem);
                }
                else {
                    OnItemAdded(calendarItem);
                }

                calendarItem.UpdateRequired = false;
            }

        }

        /// <summary>
        /// Stamps each item with this pass's time and raises ItemRemoved; the items stay in Items.
        /// </summary>
        private void RemoveCalendarItem(List<CalendarItem> list){
            for (int i = 0; i < list.Count; ++i){
                
                var calendarItem = list[i];
                calendarItem.Deleted = true;
                calendarItem.SetLastUpdated(UpdateTime);

                OnItemRemoved(calendarItem);
            }
        }

        /// <summary>
        /// Sends mode, day count and the selected initials joined by character 7 as three
        /// character-4 fields, e.g. mode 3, 5 days and AB, CD give 3, 5 and AB, CD. Also rebuilds
        /// the in-memory list as the user's own id plus those initials, without the duplicate
        /// check.
        /// </summary>
        public void SaveSnapShotSettings(){
            
            string value = string.Empty;
            value = $"{CalendarLoadViewSettings.DisplayMode}{Convert.ToChar(4)}{CalendarLoadViewSettings.DayCount}{Convert.ToChar(4)}";

            CalendarLoadViewSettings.Employees.Clear();
            CalendarLoadViewSettings.Employees.Add(LogicMivaTra.KeyAccount.UserId);
            
            for (int i = 0; i < Employees.Selected.Count; ++i){
            
                var employee = Employees.Selected[i];
                CalendarLoadViewSettings.Employees.Add(employee.Initials);

                value += employee.Initials;
                if (i < Employees.Selected.Count - 1)
                    value += Convert.ToChar(7);
            }

            var logicDorveroParameter = LogicMivaTra.PutSnapShotSettings(value);
        }

        /// <summary>
        /// Looks the item up by ai, the entry id in field 0 and the line id in field 12 (0 when
        /// absent). A new item starts with UpdateRequired set. An existing one is updated in place
        /// and restamped, which keeps it off this pass's stale list.
        /// </summary>
        private CalendarItem CreateOrUpdateItem(string ai, string line){

            string[] element = line.Split(Convert.ToChar(4));
            if (!string.IsNullOrEmpty(LogicMivaTra.Parameter.TimeZone) ||
               !string.IsNullOrWhiteSpace(LogicMivaTra.Parameter.TimeZone)) {
                LogicMivaTra.GetDocumentDateTime(element);
                throw new NotImplementedException("Zone is set by server!");
            }
            int lineId = 0;
            if (element.Count() > 12) lineId = Functions.GetIntValue(element[12], 0);

            CalendarItem item = Items.ItemByEntry(ai, element[0], lineId);
            if (item == null){
                Items.Add(new CalendarItem(ai, element[0], element, UpdateTime));
                return Items.Last();
            } else {
                item.Update(element);
                item.SetLastUpdated(UpdateTime);
                return item;
            }

        }

        /// <summary>
        /// Before categories exist, every available line is read at once: the first becomes the
        /// category header and the rest become items. Afterwards each call reads at most one line,
        /// so a backlog drains one line per tick.
        /// </summary>
        private void ReadFile(){

            if (CategorysDone.Equals(true)){

                Read();

            }
            else {

                while(true) { 

                    int result = GetNextLine();
                    if (result != 0)
                        break;

                    if (CategorysDone.Equals(false)) {

                        string[] categoryHeader = Buffer.Split(Convert.ToChar(7));
                        foreach (string line in categoryHeader) {
                            string[] categoryLine = line.Split(Convert.ToChar(4));
                            Categorys.Add(new DorveroCategory(categoryLine[0], categoryLine[1]));
                        }

                    }
                    else
                        AddItem(Buffer);

                }

            }

        }

        private int Read(){

            int result = GetNextLine();

            if (result != 0) 
                return result;

            AddItem(Buffer);

            return result;
        }

        /// <summary>
        /// Expects mode, day count and character-7-joined ids as three character-4 fields. An empty
        /// value keeps the defaults, and fewer than three fields throw.
        /// </summary>
        private void LoadSnapShotSettings(){
            
            string value = LogicMivaTra.GetSnapShotSettings();
            
            if (string.IsNullOrEmpty(value))
                return;

            string[] element = value.Split(Convert.ToChar(4));
            
            CalendarLoadViewSettings.DisplayMode = Functions.GetIntValue(element[0], 0);
            CalendarLoadViewSettings.DayCount = Functions.GetIntValue(element[1], 0);

            string[] employees = element[2].Split(Convert.ToChar(7));
            for (int i = 0; i < employees.Length; ++i) {
                CalendarLoadViewSettings.AddEmployees(employees[i]);
            }

        }

        private string GetUserIA(string line){

            string[] felt = line.Split(Convert.ToChar(4));

            return felt[0];
        }

        /// <summary>
        /// Returns 0 with Buffer holding the next line, 2 when the file is missing, and 4 when no
        /// complete line follows Offset. A chunk without a carriage return is appended and Offset
        /// moves past it. At a carriage return at pos, the earlier text is kept and Offset grows by
        /// pos + 2, skipping CR LF. E.g. Offset 0 and a chunk starting "ABC" CR LF give Buffer
        /// "ABC" and Offset 5.
        /// </summary>
        private int GetNextLine(){
            if (!CalServerFile.Exists)
                return 2;

            using (BinaryReader reader = new BinaryReader(new FileStream(CalServerFile.FullName, FileMode.Open, FileAccess.Read))){
                
                Buffer = string.Empty;
                while (true){

                    reader.BaseStream.Position = Offset;
                    // A new array is zero-filled, so a read at end of file leaves byte 0 as zero
                    // and ends the loop.
                    Byte[] readBuffer = new byte[64];
                    reader.Read(readBuffer, 0, 64);

                    if (readBuffer[0] == 0)//Eof
                        break;

                    if (DorveroEncoding.ByteArrayToStr(readBuffer).Length == 0)
                        break;

                    int pos = DorveroEncoding.ByteArrayToStr(readBuffer).IndexOf('\r');
                    if (pos.Equals(-1)){
                        Buffer += DorveroEncoding.ByteArrayToStr(readBuffer);
                        Offset = reader.BaseStream.Position;
                    }
                    else{
                        Offset += pos + 2;
                        Buffer += DorveroEncoding.ByteArrayToStr(readBuffer).Substring(0, pos);
                        return 0;
                    }
                }
                
            }

            return 4;
        }

        /// <summary>
        /// Does nothing until ItemAdded has a subscriber, though the timer keeps ticking. The timer
        /// restarts only after every awaited step, so ticks pause while a pass runs.
        /// </summary>
        async private void GetCalendarTimer_ElapsedAsync(object sender, ElapsedEventArgs e) {
            
            if(ItemAdded == null) return;

            CalendarTimer.Stop();
            UpdateTime = DateTime.Now;

            if (CalServerFile.Exists) {
                await Task.Run(() => ReadFile());
            } else {

                // Server polling slows to every ten seconds from the first pass on.
                CalendarTimer.Interval = 10000;
                for (int i = 0; i < Employees.Selected.Count; ++i) {
                    // The lambda captures i, but each task is awaited before i changes, so it
                    // reads the intended employee.
                    await Task.Run(() => GetCalendarItem(Employees.Selected[i].Initials));
                }
             
                // Items not refreshed in this pass have LastUpdated before UpdateTime and are
                // reported removed.
                if (Items.UpdatedBefore(UpdateTime).Count > 0) {
                    await Task.Run(() => RemoveCalendarItem(Items.UpdatedBefore(UpdateTime)));
                }
        
            }
        
            CalendarTimer.Start();
            PreloadedSekvens = true;
        }

    }

}
