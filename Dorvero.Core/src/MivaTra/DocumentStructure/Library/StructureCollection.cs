/*
 * Loads StructureItem entries from the back end and keeps them in this list. Add and UpdateItem
 * run the same four loaders in the same order. GetData goes first because it sets RefDocNumber,
 * which Add checks next. The paged sign-in/sign-out and meeting reads follow, then the error
 * reasons. Add also stores a missing referenced document, loaded the same way, before the item
 * that points to it. Every query goes through Owner.MivaTra with one shared Trailers
 * list, and the owner is told about each stored item.
 */
using Dorvero.Core;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra;
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Add here hides List.Add with `new`, so a call made through a List&lt;StructureItem&gt;
    /// reference binds to the base Add and stores the item without loading anything or notifying
    /// the owner.
    /// </summary>
    public class StructureCollection : List<StructureItem>
    {
        /// <summary>
        /// Set once in the constructor and never null after it; every loader reaches the back end
        /// and the menu layouts through it.
        /// </summary>
        private LogicDocumentStructure _owner;
        /// <summary>
        /// Stays null until Trailers is first read.
        /// </summary>
        private List<Trailer> _trailers;

        public StructureCollection(LogicDocumentStructure owner)
        {
            // A null owner is rejected at once, so the loaders never need a null check before
            // using Owner.
            if (owner == null)
                throw new ArgumentNullException("LogicDocumentStructure");
            _owner = owner;
        }

        /// <summary>
        /// Builds a new sorted copy on each read, so changing the returned list leaves this
        /// collection as it is. OrderBy is stable, so items with equal Created keep their insertion
        /// order.
        /// </summary>
        public List<StructureItem> ByCreateDate { get { return this.OrderBy(x => x.Created).ToList(); } }
        public LogicDocumentStructure Owner { get { return _owner; } }
        private List<Trailer> Trailers
        {
            get
            {
                if (_trailers == null)
                {
                    // Built on first use and then reused by every EnqData call from GetFejlGrund,
                    // GetMeeting and GetSignInOut.
                    _trailers = new List<Trailer>() { new Trailer("adv","2")};
                }
                return _trailers;
            }
        }

        /// <summary>
        /// Sorts RefDocNumber as text with the default string comparer, so "10" comes before "9"
        /// and a null reference sorts first.
        /// </summary>
        public List<StructureItem> OrderByRefNumber { get { return this.OrderBy(x => x.RefDocNumber).ToList(); } }


        /// <summary>
        /// Loads the item and also follows its reference to a parent document.
        /// </summary>
        public new void Add(StructureItem item)
        {
            Add(item, true);
        }
        /// <summary>
        /// When addRef is false, the item is still fully loaded, but its RefDocNumber is not
        /// followed.
        /// </summary>
        public void Add(StructureItem item, bool addRef)
        {
            // GetData has to run before the reference check below, because it is what fills
            // RefDocNumber.
            GetData(item);
            // Paging starts at page 1; each paged loader calls itself for the following pages.
            GetSignInOut(item, 1);
            GetMeeting(item,1);
            GetFejlGrund(item);

            // Example: item "B" has RefDocNumber "A" and no entry "A" exists yet, so a new
            // StructureItem("A") is loaded and stored ahead of "B". An empty or null reference
            // never creates an entry.
            if (addRef && this.Find(x => x.EntryId == item.RefDocNumber) == null && !String.IsNullOrEmpty(item.RefDocNumber))
            {
                StructureItem temp = new StructureItem(item.RefDocNumber);
                // Passing false stops the chain after one step: for a chain B→A→Z, adding B brings
                // in A but not Z.
                Add(temp, false);
            }

            // The item is stored only after all loaders and any parent have run, so the owner's
            // handler sees it already in the list.
            base.Add(item);
            this.Owner.OnDocumentStructureItemAdded(item);
        }

        public StructureItem LocateByEntryId(string entryId)
        {
            // Returns the first item with that EntryId, or null when there is none.
            return this.Find(x => x.EntryId == entryId);
        }
        /// <summary>
        /// Refreshes an existing entry in place. An unknown entryId goes through Add instead, which
        /// raises the owner's added notification instead of OnItemUpdated.
        /// </summary>
        public void UpdateItem(string entryId)
        {
            var item = this.Find(x => x.EntryId == entryId);
            if (item == null)
            {
                this.Add(new StructureItem(entryId));
                return;
            }
            // Runs the same loaders on the existing object. Unlike Add, a RefDocNumber that now
            // points to an absent entry does not bring in a parent here. This method empties the
            // CarbonCopyings, FejlGrund, MeetingMembers and SignInAndOuts lists before the loaders
            // add to them.
            item.CarbonCopyings.Clear();
            item.FejlGrund.Clear();
            item.MeetingMembers.Clear();
            item.SignInAndOuts.Clear();
            GetData(item);
            GetSignInOut(item, 1);
            GetMeeting(item, 1);
            GetFejlGrund(item);
            // Raised only after all four loaders finish, so listeners see the refreshed values
            // together.
            item.OnItemUpdated(this);
            
        }
        /// <summary>
        /// Reads a menu item's layout and queries it with the shared trailers. When the layout
        /// equals 212 or the query reports Rollback, it adds nothing. Otherwise it appends exactly
        /// four values, taken from the fields at positions 30 to 33, in that order.
        /// </summary>
        private void GetFejlGrund(StructureItem item)
        {
            ParameterMenuItem FejgGrundMen = Owner.MenuItems.BaseMenuItem("NG02");
            if (FejgGrundMen.Layout == 212) return;
            LogicDorveroParameter lmp = this.Owner.MivaTra.EnqData(item.EntryId, FejgGrundMen.Layout, Trailers, "TForm18");
            if (lmp.Rollback) return;
            item.FejlGrund.Add(lmp.AktivUnit.Fields[30].Value);
            item.FejlGrund.Add(lmp.AktivUnit.Fields[31].Value);
            item.FejlGrund.Add(lmp.AktivUnit.Fields[32].Value);
            item.FejlGrund.Add(lmp.AktivUnit.Fields[33].Value);
        }

        /// <summary>
        /// Reads one page of meeting participants for the item, then requests the next page while
        /// the page number is below the page count.
        /// </summary>
        private void GetMeeting(StructureItem item, int pageId)
        {
            LogicDorveroParameter meetingData = this.Owner.MivaTra.EnqData(item.EntryId, Functions.ConvertFormId("D093"), Trailers, "TForm18",pageId);
            
            if (meetingData.Rollback) return;

            // The page number and page count are read before the row scan and used only after it,
            // to decide whether to recurse.
            var pageNumber = meetingData.AktivUnit.Fields.GetFieldByKey("F00PAGE         01");
            var pageCount = meetingData.AktivUnit.Fields.GetFieldByKey("F000080");


            // Rows on a page are addressed by an index that starts at 0 and grows by one for each
            // pass.
            int lineNo = 0;
            bool nextPage;
            do
            {
                nextPage = false;
                // A missing name field gives an empty Label and does not end the scan.
                var member = new MeetingMember() { Label = meetingData.AktivUnit.Fields.GetFieldByKey("F00FNAM", lineNo) != null ? meetingData.AktivUnit.Fields.GetFieldByKey("F00FNAM", lineNo).Value : string.Empty };
                // All five keys are looked up for every row. A missing key only sets nextPage, and
                // the remaining keys of that row are still read.
                for (int i = 0; i < 5; i++)
                {
                    switch (i)
                    {
                        case 0:
                            ParameterField Deltag = meetingData.AktivUnit.Fields.GetFieldByKey("0082690781", lineNo);
                            if (Deltag == null) nextPage = true;
                            else member.Deltag = Deltag.Value;
                            break;
                        case 1:
                            ParameterField Cc_l = meetingData.AktivUnit.Fields.GetFieldByKey("0082978781", lineNo);
                            if (Cc_l == null) nextPage = true;
                            else member.Cc_l = Cc_l.Value;
                            break;
                        case 2:
                            ParameterField Dok_text = meetingData.AktivUnit.Fields.GetFieldByKey("0080544781", lineNo);
                            if (Dok_text == null) nextPage = true;
                            else member.Dok_text = Dok_text.Value;
                            break;
                        case 3:
                            ParameterField Kund_dl = meetingData.AktivUnit.Fields.GetFieldByKey("0082818781", lineNo);
                            if (Kund_dl == null) nextPage = true;
                            else member.Kund_dl = Kund_dl.Value;
                            break;
                        case 4:
                            ParameterField K_at = meetingData.AktivUnit.Fields.GetFieldByKey("0082842781", lineNo);
                            if (K_at == null) nextPage = true;
                            else
                            {
                                member.K_at = K_at.Value;
                                // A member is stored only when its last key (K_at) is present.
                                // Example: on a page with rows 0 and 1, row 2 finds no keys, sets
                                // nextPage and stores nothing.
                                item.MeetingMembers.Add(member);
                            }
                            break;
                        default:
                            break;
                    }
                }
                lineNo++;
            } while (!nextPage);
            // Example: page field 1 and count field 3 lead to calls with pageId 2 and then 3; at
            // page 3, 3 < 3 is false and paging stops. If either field is absent, only the
            // requested page is read.
            if (pageNumber != null && pageCount != null)
            {
                int _pageNumber = Functions.GetIntValue(pageNumber.Value, 0);
                int _pageCount = Functions.GetIntValue(pageCount.Value, 0);
                if (_pageNumber < _pageCount)
                {
                    GetMeeting(item, pageId+1);
                }
            }


        }
        /// <summary>
        /// Reads sign-in/sign-out rows one page at a time, using the same row scan and page
        /// recursion as GetMeeting.
        /// </summary>
        private void GetSignInOut(StructureItem item, int pageId)
        {
            LogicDorveroParameter signData = this.Owner.MivaTra.EnqData(item.EntryId, Functions.ConvertFormId("D926"), Trailers, "TForm18",pageId);
            if (signData.Rollback) return;

            var pageNumber = signData.AktivUnit.Fields.GetFieldByKey("F000082         02");
            var pageCount = signData.AktivUnit.Fields.GetFieldByKey("F000082");


            int lineNo = 0;
            bool nextPage;
            do
            {
                nextPage = false;
                var inAndOut = new SignInAndOut();
                // The counter runs from 0 to 7, but only 0, 1, 3, 5, 6 and 7 have cases; 2 and 4
                // fall to default and do nothing.
                for (int i = 0; i < 8; i++)
                {
                    switch (i)
                    {
                        case 0:
                            ParameterField signerName = signData.AktivUnit.Fields.GetFieldByKey("0082690782", lineNo);
                            if (signerName == null) nextPage = true;
                            else inAndOut.Signer = signerName.Value;
                            break;
                        case 1:
                            ParameterField startTidDato = signData.AktivUnit.Fields.GetFieldByKey("0080216782", lineNo);
                            // Start needs both its date field and its time field. Either one
                            // missing marks the last row.
                            if (startTidDato == null)
                            {
                                nextPage = true;
                                // This break leaves only the switch; the later cases still run for
                                // the same row.
                                break;
                            }
                            var startTSked = signData.AktivUnit.Fields.GetFieldByKey("0080220782", lineNo);
                            if (startTSked == null)
                            {
                                nextPage = true;
                                break;
                            }
                            // Combines the date value and the time value into one Start value.
                            inAndOut.Start = Functions.ConvertDorveroDateTime(startTidDato.Value, startTSked.Value); 
                            break;
                        case 3:
                            ParameterField close_Start_tid_dato = signData.AktivUnit.Fields.GetFieldByKey("0080224782", lineNo);
                            if (close_Start_tid_dato == null)
                            {
                                nextPage = true;
                                break;
                            }
                            var close_Start_tid_sked = signData.AktivUnit.Fields.GetFieldByKey("0080228782", lineNo);
                            if (close_Start_tid_sked == null)
                            {
                                nextPage = true;
                                break;
                            }
                            // End is built the same way as Start, from its own pair of date and
                            // time fields.
                            inAndOut.End = Functions.ConvertDorveroDateTime(close_Start_tid_dato.Value, close_Start_tid_sked.Value);
                            break;
                        case 5:
                            ParameterField tidUsed = signData.AktivUnit.Fields.GetFieldByKey("0081320782", lineNo);
                            if (tidUsed == null) nextPage = true;
                            else inAndOut.TidUsed = Functions.ConvertDorveroTimeSpan(tidUsed.Value);
                            break;
                        case 6:
                            ParameterField SIOT = signData.AktivUnit.Fields.GetFieldByKey("0080447782      01", lineNo);
                            if (SIOT == null) nextPage = true;
                            else inAndOut.Siot = SIOT.Value;
                            break;
                        case 7:
                            ParameterField Body = signData.AktivUnit.Fields.GetFieldByKey("0080544782", lineNo);
                            if (Body == null) nextPage = true;
                            else
                            {
                                inAndOut.Body = Body.Value;
                                // The record is stored only when Body is found, so a row with a
                                // missing Body is dropped even if its other fields were read.
                                item.SignInAndOuts.Add(inAndOut);
                            }
                            break;
                        default:
                            break;
                    }
                }
                lineNo++;
            } while (!nextPage);
            if (pageNumber != null && pageCount != null)
            {
                int _pageNumber = Functions.GetIntValue(pageNumber.Value, 0);
                int _pageCount = Functions.GetIntValue(pageCount.Value, 0);
                if (_pageNumber < _pageCount)
                {
                    // Same page test as GetMeeting; each recursive call appends to the same item.
                    GetSignInOut(item, pageId + 1);
                }
            }


        }
        /// <summary>
        /// Fills the item's scalar properties from one unpaged query, mapping each field by its
        /// position in the field list. Inserting or removing a field in that layout shifts every
        /// mapping after it.
        /// </summary>
        private void GetData(StructureItem item)
        {
            ParameterMenuItem dataItem = Owner.MenuItems.BaseMenuItem("DS01");
            // This query passes no trailers and no page, and its Rollback flag is not checked
            // here.
            LogicDorveroParameter logicDorveroParameter = this.Owner.MivaTra.EnqData(item.EntryId, dataItem.Layout, "TForm18");

            // Positions with no case are skipped. Number fields go through GetIntValue with 0 as
            // the fallback value.
            for (int i = 0; i < logicDorveroParameter.AktivUnit.Fields.Count; i++)
            {
                ParameterField field = logicDorveroParameter.AktivUnit.Fields[i];
                switch (i)
                {
                    case 5:
                        item.DocInfo = field.Value;
                        break;
                    case 7:
                        item.DocStatus = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 9:
                        item.RefDocNumber = field.Value;
                        break;
                    case 12:
                        item.DocType = field.Value;
                        break;
                    case 15:
                        // Date values use two fields: the date at i and the time at i + 1, here
                        // positions 15 and 16.
                        item.Created = Functions.ConvertDorveroDateTime(field.Value, logicDorveroParameter.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 18:
                        item.Filtype = field.Value;
                        break;
                    case 21:
                        item.ActDoc = field.Value;
                        break;
                    case 25:
                        item.DocInit = field.Value;
                        break;
                    case 26:
                        item.DocInitName = field.Value;
                        break;
                    case 28:
                        item.FollowUpByIA = field.Value;
                        break;
                    case 29:
                        item.FollowUpByName = field.Value;
                        break;
                    case 31:
                        item.FupPriorType = field.Value;
                        break;
                    case 32:
                        item.FupPriorName = field.Value;
                        break;
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                        // An empty name at any of positions 34 to 38 adds no CarbonCopying.
                        if (String.IsNullOrEmpty(field.Value)) break;
                        // Each name is paired with the number six fields later. Example: the name
                        // at 34 goes with the number at 40, and the name at 38 with the number at
                        // 44.
                        item.CarbonCopyings.Add(new CarbonCopying(field.Value, Functions.GetIntValue(logicDorveroParameter.AktivUnit.Fields[i + 6].Value, 0)));
                        break;
                    case 46:
                        item.Subject = field.Value;
                        break;
                    case 48:
                        item.RefText = field.Value;
                        break;
                    case 50:
                        item.CustomerNumber = field.Value;
                        break;
                    case 51:
                        item.CustomerATT = field.Value;
                        break;
                    case 53:
                        item.CustomerName = field.Value;
                        break;
                    case 55:
                        item.Emailadresse = field.Value;
                        break;
                    case 56:
                        item.FaxNumber = field.Value;
                        break;
                    case 57:
                        item.PhoneNumberHeader = field.Value;
                        break;
                    case 58:
                        item.PhoneNumber = field.Value;
                        break;
                    case 59:
                        item.MobilNumber = field.Value;
                        break;
                    case 61:
                        item.Permission = field.Value;
                        break;
                    case 64:
                        item.Status = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 66:
                        item.RemoveCC = field.Value;
                        break;
                    case 67:
                        item.SalgOrdreLabel = field.Value;
                        break;
                    case 68:
                        item.SalgOrdre = field.Value;
                        break;
                    case 70:
                        item.PurchaceOrdreLabel = field.Value;
                        break;
                    case 71:
                        item.PurchaceOrdre = field.Value;
                        break;
                    case 73:
                        item.FupLabel = field.Value;
                        break;
                    case 74:
                        // Start is built from positions 74 and 75, and End from positions 76 and
                        // 77.
                        item.Start = Functions.ConvertDorveroDateTime(field.Value, logicDorveroParameter.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 76:
                        item.End = Functions.ConvertDorveroDateTime(field.Value, logicDorveroParameter.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 79:
                        item.FupPriorNumber = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 81:
                        item.SupplerNumber = field.Value;
                        break;
                    case 84:
                        item.SupplerName = field.Value;
                        break;
                    case 86:
                        item.PartType = field.Value;
                        break;
                    case 88:
                        item.DocInvoice = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 90:
                        item.DocCos = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 92:
                        item.DocExtCost = Functions.GetIntValue(field.Value, 0);
                        break;
                    case 94:
                        item.DocCost = Functions.GetIntValue(field.Value, 0);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
