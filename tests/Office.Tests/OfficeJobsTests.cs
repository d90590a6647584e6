/*
 * Runs the Office add-in logic end to end against an Outlook application built over a folder
 * store: filing, sending, forwarding and attachment export of mail, calendar reading and writing,
 * splitting a data file into cells, merging a Word template, and turning an .eml file into a new
 * mail. The mail tests start from Store, which writes one multipart message into store/Inbox and
 * points the logic's working directory at work. Filed files therefore land in work/map/merasav
 * (message or attachment copies) and work/map/meraud (.meo files). xUnit builds a new class
 * instance for each test, so each test gets its own dir and no files are shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Dorvero.Office.Extension.Excel;
using Dorvero.Office.Extension.Outlook;
using Dorvero.Office.Extension.Outlook.Library;
using Dorvero.Office.Extension.Word;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;
using W = DocumentFormat.OpenXml.Wordprocessing;

public class OfficeJobsTests
{
    /// <summary>
    /// Created in the field initializer, so each test instance gets a fresh folder under the temp
    /// path; nothing here deletes it.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "office-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>
    /// One multipart/mixed message with a plain-text part and a base64 attachment named tilbud.pdf.
    /// J6 depends on that extension, and J23 rewrites the To line and the closing "--b--" of this
    /// exact text, so those substrings must stay as they are.
    /// </summary>
    private const string Eml = "From: kunde@example.com\r\nTo: me@firma.dk\r\nSubject: Tilbud\r\nMIME-Version: 1.0\r\n" +
        "Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nSe bilag\r\n--b\r\n" +
        "Content-Type: application/pdf\r\nContent-Disposition: attachment; filename=\"tilbud.pdf\"\r\nContent-Transfer-Encoding: base64\r\n\r\nJVBERi0xLjQK\r\n--b--\r\n";

    /// <summary>
    /// Filed output is looked up under work/map/&lt;folder&gt;, below the DorveroWorkingDirectory
    /// that Store sets.
    /// </summary>
    private string Map(string folder) => Path.Combine(dir, "work", "map", folder);

    /// <summary>
    /// The two output folders are created before the logic runs. The message is stored as M1.eml,
    /// and the filing tests expect M1 as the item's id in the names they check (M1.msg,
    /// meratM1.meo).
    /// </summary>
    private (Outlook.Application, LogicOutlookExtension) Store()
    {
        Directory.CreateDirectory(Map("merasav"));
        Directory.CreateDirectory(Map("meraud"));
        Directory.CreateDirectory(Path.Combine(dir, "store", "Inbox"));
        File.WriteAllText(Path.Combine(dir, "store", "Inbox", "M1.eml"), Eml);
        Outlook.Application app = new Outlook.Application(Path.Combine(dir, "store"), "me@firma.dk");
        return (app, new LogicOutlookExtension { OutlookApp = app, DorveroWorkingDirectory = Path.Combine(dir, "work"), AutoUpdateEmne = true });
    }

    /// <summary>
    /// Enumerable.First throws if the folder is empty, and Cast throws if the first item is not a
    /// MailItem, so a wrong store fails here rather than in an assertion.
    /// </summary>
    private static Outlook.MailItem First(Outlook.Application app, Outlook.OlDefaultFolders folder) =>
        app.Session.GetDefaultFolder(folder).Items.Cast<Outlook.MailItem>().First();

    [Fact]
    public void J4_FilingAMailWritesMsgAndMeoAndMarksIt()
    {
        var (app, logic) = Store();
        // Filing with type 2 must report success before any file is checked; .Result blocks until
        // the export task ends.
        Assert.True(logic.ExportMailItem(2, First(app, Outlook.OlDefaultFolders.olFolderInbox)).Result);

        Assert.True(File.Exists(Path.Combine(Map("merasav"), "M1.msg")));
        string[] meo = File.ReadAllLines(Path.Combine(Map("meraud"), "meratM1.meo"));
        Assert.Equal(new[] { "Version=002", "kunde@example.com", "30 32 " }, meo.Take(3));
        // A second Application over the same store reads the message again, so the changed subject
        // and the Exported mark must have been saved to the store, not only held in the first item
        // object.
        Outlook.MailItem reloaded = First(new Outlook.Application(Path.Combine(dir, "store")), Outlook.OlDefaultFolders.olFolderInbox);
        Assert.Equal("[DORVERO] Tilbud", reloaded.Subject);
        Assert.True(new OutlookMailItem(logic, reloaded).Exported);
    }

    [Fact]
    public void J5_J7_SendAndForwardFileTheMailAndMoveItToSent()
    {
        var (app, logic) = Store();
        int sends = 0;
        // Both the send and the later forward raise ItemSend, which is why the count at the end is
        // 2.
        app.ItemSend += (object item, ref bool cancel) => sends++;
        Outlook.MailItem draft = (Outlook.MailItem)app.CreateItem(Outlook.OlItemType.olMailItem);
        draft.To = "kunde@example.com";
        draft.Subject = "Svar";
        Assert.True(logic.ExportAndSendMailItem(6, draft).Result);
        // draft.EntryID is only read after the send, and the .meo and .msg names are built from
        // it.
        Assert.StartsWith("Version=006", File.ReadAllText(Path.Combine(Map("meraud"), "merat" + draft.EntryID + ".meo")));
        Assert.True(File.Exists(Path.Combine(Map("merasav"), draft.EntryID + ".msg")));

        // Set before the forward. The forward's .meo is then written under the inbox item's id M1,
        // with the "ABC" passed in appearing at the end of its third line.
        logic.VidersendEmail = true;
        Assert.True(logic.ExportAndForwardMailItem(First(app, Outlook.OlDefaultFolders.olFolderInbox), "", "ABC", "abc@firma.dk").Result);
        Assert.Equal(2, sends);
        string[] sent = Directory.GetFiles(Path.Combine(dir, "store", "Sent"));
        Assert.Equal(2, sent.Length);
        // One of the two Sent files must be the forward, carrying the "Fwd:" subject and the
        // original attachment name.
        Assert.Contains(sent.Select(File.ReadAllText), t => t.Contains("Subject: Fwd: Tilbud") && t.Contains("tilbud.pdf"));
        Assert.Equal(new[] { "Version=006", "kunde@example.com", "30 32 ABC" }, File.ReadAllLines(Path.Combine(Map("meraud"), "meratM1.meo")).Take(3));
    }

    [Fact]
    public void J6_AttachmentsOfAKnownTypeAreFiledEachOnTheirOwn()
    {
        var (app, logic) = Store();
        // Registers pdf as attachment type 41, which then shows up as the first field of the
        // .meo's third line.
        logic.AttachmentTypes.Add(new AttachmentType(41, "pdf"));
        Assert.True(logic.ExportAttachmentMailItem(First(app, Outlook.OlDefaultFolders.olFolderInbox)).Result);

        // Single() requires exactly one file in merasav, so this export writes the attachment
        // alone and no .msg of the whole mail.
        string pdf = Directory.GetFiles(Map("merasav")).Single();
        Assert.EndsWith(".001.pdf", pdf);
        Assert.Equal("%PDF-1.4\n", File.ReadAllText(pdf));
        string[] meo = File.ReadAllLines(Directory.GetFiles(Map("meraud")).Single());
        Assert.Equal(new[] { "Version=008", "kunde@example.com", "41 32 pdf" }, meo.Take(3));
    }

    [Fact]
    public void J8_J9_CalendarItemsAreReadAndWritten()
    {
        DateTime day = DateTime.Today;
        Directory.CreateDirectory(Path.Combine(dir, "Calendar"));
        File.WriteAllLines(Path.Combine(dir, "Calendar", "S.txt"), new[] { "Subject=Ugemøde", "Start=" + day.AddDays(-20).AddHours(9).ToString("o"),
            "End=" + day.AddDays(-20).AddHours(10).ToString("o"), "Recurrence=Weekly 1" });
        LogicOutlookExtension logic = new LogicOutlookExtension { OutlookApp = new Outlook.Application(dir), StartDate = day, EndDate = day.AddDays(30) };
        // The constructor writes a new appointment two days ahead with reference D7, category Salg
        // and location Aarhus into the blank item. UpdateCategory then sets that category's
        // colour, which is read back at 310.
        new OutlookAppointmentItem(logic.CreateBlankItem(), "Møde", "", "Aarhus", false, day.AddDays(2).AddHours(8), day.AddDays(2).AddHours(9), "1", "D7", "Salg");
        logic.UpdateCategory("Salg", 3, true);

        // A new logic over a new Application reads everything back from the folder, so the checks
        // below only see what was saved.
        logic = new LogicOutlookExtension { OutlookApp = new Outlook.Application(dir), StartDate = day, EndDate = day.AddDays(30) };
        string log = "";
        logic.DebugMessage += (s, e) => log += e.Message + "\n";
        logic.GetLastModTimes();
        Assert.Contains("#LM: Recurring: Ugemøde", log);
        Assert.Contains("#LM: Item: Møde", log);
        logic.GetItems();
        OutlookAppointmentItem first = logic.Items.Single(i => i.Subject == "Ugemøde");
        Assert.Equal(day.AddDays(1).AddHours(9), first.Start);
        OutlookAppointmentItem created = logic.GetItemByReference("D7");
        Assert.Equal(("Salg", "1", "Aarhus"), (created.CategorieName, created.DorveroImportance, created.Location));
        Assert.Equal(Outlook.OlCategoryColor.olCategoryColorDarkGreen, logic.MAPINamespace.Categories["Salg"].Color);
    }

    [Fact]
    public void J21_ADataFileBreaksIntoRowsAndCells()
    {
        string file = Path.Combine(dir, "data.txt");
        // Tab-separated quoted fields, where the second cell of the data row holds a newline
        // inside its quotes. The row count of 2 shows that the quoted newline did not start a new
        // row.
        File.WriteAllText(file, "\"Navn\"\t\"By\"\r\n\"Hansen\"\t\"To\nlinjer\"\r\n", Encoding.Default);
        LogicExcel excel = new LogicExcel(file);
        excel.BreakDown();

        Assert.Equal(2, excel.Rows.Count);
        // A cell prints as its column letter and 1-based row number followed by its text.
        // DataTable[0, 1] is zero-based, so it gives the first row's second cell.
        Assert.Equal(new[] { "A2 Hansen", "B2 To\nlinjer" }, excel.Rows[1].Cells.Select(c => c.ToString()));
        Assert.Equal("By", excel.Rows.DataTable[0, 1]);
    }

    [Fact]
    public void J22_ALetterIsMergedIntoTheTemplateBodyHeaderAndFooter()
    {
        string template = Path.Combine(dir, "brev.docx");
        using (WordprocessingDocument doc = WordprocessingDocument.Create(template, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
        {
            MainDocumentPart main = doc.AddMainDocumentPart();
            HeaderPart header = main.AddNewPart<HeaderPart>();
            header.Header = new W.Header(new W.Paragraph(new W.Run(new W.Text("Dok [DIVERSE_DOK]"))));
            // The tag [NAVN] is split across two runs, "[NA" and "VN]", so the merge must find
            // tags in the paragraph's joined text, not within a single run.
            main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Kære [NA")), new W.Run(new W.Text("VN]"))),
                new W.SectionProperties(new W.HeaderReference { Id = main.GetIdOfPart(header) })));
        }
        string data = Path.Combine(dir, "flet.txt");
        // A value of 250 characters or more is put in by another path; its tag isn't in the template.
        File.WriteAllText(data, "NAVN;DIVERSE_DOK;NOTE\r\n\"Hansen+Co\";\"brev1\";\"" + new string('x', 300) + "\"\r\n");
        // The DIVERSE_DOK value "brev1" fills the header tag and is also the output file name
        // opened below.
        new BrevFlet(template, data, Path.Combine(dir, "ud")).Run();

        using (WordprocessingDocument result = WordprocessingDocument.Open(Path.Combine(dir, "ud", "brev1.docx"), false))
        {
            Assert.Equal("Kære Hansen+Co", result.MainDocumentPart.Document.Body.InnerText);
            Assert.Equal("Dok brev1", result.MainDocumentPart.HeaderParts.Single().Header.InnerText);
        }
        File.WriteAllText(data, "");
        // An empty data file makes Run throw NoLinesFoundException instead of writing a document.
        Assert.Throws<NoLinesFoundException>(() => new BrevFlet(template, data, dir).Run());
    }

    [Fact]
    public void J23_AnEmlFileBecomesANewOutlookMail()
    {
        var (app, logic) = Store();
        string eml = Path.Combine(dir, "D4711.eml");
        // An inline part without a file name comes along under its content id.
        File.WriteAllText(eml, Eml.Replace("To: me@firma.dk", "To: a@x.dk, b@x.dk").Replace("--b--",
            "--b\r\nContent-Type: image/png\r\nContent-Id: <logo@firma>\r\nContent-Transfer-Encoding: base64\r\n\r\niVBORw0K\r\n--b--"));
        // ReadEmlFile parses the file, and CreateOutlookMail opens the result in an inspector,
        // which is where the mail is read from next.
        logic.CreateOutlookMail(logic.ReadEmlFile(eml));

        Outlook.MailItem mail = (Outlook.MailItem)app.ActiveInspector().CurrentItem;
        // The comma-separated recipients come out joined with "; ", and BillingInformation holds
        // the .eml file name without its extension.
        Assert.Equal(("a@x.dk; b@x.dk", "Tilbud", "D4711"), (mail.To, mail.Subject, mail.BillingInformation));
        // Attachments is 1-based: the PDF keeps its file name, and the inline image is named after
        // its Content-Id without the angle brackets.
        Assert.Equal(("tilbud.pdf", "logo@firma"), (mail.Attachments[1].FileName, mail.Attachments[2].FileName));
        Assert.True(mail.ItemProperties["SendMeBack"].Value);
    }
}
