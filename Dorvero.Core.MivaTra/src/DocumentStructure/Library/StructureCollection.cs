/*
 * Keeps a list of document structure items and fills each one from server lookups made through the
 * owner's MivaTra when the item is added or updated. Add and UpdateItem run the same four loaders
 * in a fixed order. GetData runs first because it sets RefDocNumber, followed by sign in/out rows,
 * meeting members and error reasons. GetMeeting and GetSignInOut read row after row until a key is
 * missing, then call themselves for the next page while the page counter is below its end value.
 * Added items are reported to the owner, while updated items raise their own ItemUpdated event.
 */
using Dorvero.Core.MivaTra.Compose.Library;
using Dorvero.Core.MivaTra.DorveroParameter;
using Dorvero.Core.MivaTra.DorveroParameter.Library;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Dette er dokumentstrukturen for logicalfilen for mellem systemdata for DORVERO. Det er et suset til LogicMivaTra
    /// </summary>
    public class StructureCollection : List<StructureItem>
    {
        /// <summary>
        /// Set once in the constructor and never replaced; every server request made by this
        /// collection goes through this owner's MivaTra.
        /// </summary>
        private LogicDocumentStructure _owner;
        /// <summary>
        /// Created on first use by the Trailers property and then shared by the requests for every
        /// item in this collection.
        /// </summary>
        private List<Trailer> _trailers;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">LogicDocumentStructure</param>
        public StructureCollection(LogicDocumentStructure owner)
        {
            // The exception's parameter name is the type name rather than the constructor's
            // parameter name.
            _owner = owner ?? throw new ArgumentNullException("LogicDocumentStructure");
        }

        /// <summary>
        /// Sortert efter oprettelsesdato
        /// </summary>
        public List<StructureItem> ByCreateDate => this.OrderBy(x => x.Created).ToList();

        /// <summary>
        /// Ejer denne struktur
        /// </summary>
        public LogicDocumentStructure Owner => _owner;

        /// <summary>
        /// Lazily builds a single adv trailer with value 2. The sign in/out, meeting and error
        /// reason lookups send it; GetData does not.
        /// </summary>
        private List<Trailer> Trailers
        {
            get
            {
                if (_trailers == null)
                {
                    _trailers = new List<Trailer>()
                    {
                        new Trailer("adv", "2")
                    };
                }
                return _trailers;
            }
        }

        /// <summary>
        /// Liste af struktur items, sorteret på tilhørende dokument nummer
        /// </summary>
        public List<StructureItem> OrderByRefNumber => this.OrderBy(x => x.RefDocNumber).ToList();

        /// <summary>
        /// Tilføj nu structure
        /// </summary>
        /// <param name="item">StructureItem</param>
        public new void Add(StructureItem item) => Add(item, true);

        /// <summary>
        /// Tilføj ny structure item
        /// </summary>
        /// <param name="item">StructureItem</param>
        /// <param name="addRef">True hvis tilhørende dokument nummer også skal med i listen</param>
        public void Add(StructureItem item, bool addRef)
        {
            // GetData must run first: it sets RefDocNumber, which the reference check below reads,
            // and it refills CarbonCopyings.
            GetData(item);
            GetSignInOut(item, 1);
            GetMeeting(item, 1);
            GetFejlGrund(item);

            // The referenced document is loaded as its own item only when RefDocNumber is set and
            // no item with that id is present. Passing false stops the chain after one level.
            // Example: if A refers to B and B to C, adding A adds B before A, but C is not added.
            if (addRef && Find(x => x.EntryId == item.RefDocNumber) == null && !string.IsNullOrEmpty(item.RefDocNumber))
            {
                StructureItem refItem = new StructureItem(item.RefDocNumber);
                Add(refItem, false);
            }
            // base.Add is needed because this class hides the one-argument Add. A caller holding
            // the collection as List<StructureItem> reaches base.Add directly and skips the
            // loaders and the owner notification. No check is made for an existing item with the
            // same EntryId.
            base.Add(item);
            // The owner is notified after the item is in the list, so handlers can already find it
            // with LocateByEntryId.
            this.Owner.OnDocumentStructureItemAdded(item);
        }

        /// <summary>
        /// Find structure item baseret på DOk nummer
        /// </summary>
        /// <param name="entryId">DOk nummer</param>
        /// <returns>Søge resultat</returns>
        public StructureItem LocateByEntryId(string entryId)
        {
            // Returns the first match or null, so any later item with the same id is never
            // returned.
            return Find(x => x.EntryId == entryId);
        }

        /// <summary>
        /// Opdaterer item og strukturen for beskeden.
        /// </summary>
        /// <param name="entryId">Dok nr</param>
        public void UpdateItem(string entryId)
        {
            // The match is against EntryId as stored, from which the item strips tab, CR and LF
            // characters. An id passed with such characters misses the existing item and leads to
            // a new one being added.
            var item = Find(x => x.EntryId == entryId);
            if (item == null)
            {
                // An unknown id is loaded and added as a new item, which notifies the owner
                // instead of raising ItemUpdated.
                Add(new StructureItem(entryId));
                return;
            }
            // FejlGrund, MeetingMembers and SignInAndOuts are cleared first, so a repeated update
            // replaces the earlier rows instead of adding to them.
            item.FejlGrund.Clear();
            item.MeetingMembers.Clear();
            item.SignInAndOuts.Clear();
            // CarbonCopyings must be cleared as well, because GetData adds to it rather than
            // replacing it.
            item.CarbonCopyings.Clear();
            // Scalar properties are overwritten only for positions present in the new response.
            // Positions GetData does not reach keep their earlier values.
            GetData(item);
            GetSignInOut(item, 1);
            GetMeeting(item, 1);
            GetFejlGrund(item);
            // Raised with this collection as sender, after all four loaders have finished.
            item.OnItemUpdated(this);
        }

        /// <summary>
        /// Undersøg item ud fra fejlgrund informationer
        /// </summary>
        /// <param name="item">Struktur item</param>
        private void GetFejlGrund(StructureItem item)
        {
            // The layout for the error reason lookup comes from the NG02 menu item. When it is
            // 212, no request is made and FejlGrund stays as it was, which is empty after
            // UpdateItem's clear.
            ParameterMenuItem menuItem = Owner.MenuItems.BaseMenuItem("NG02");
            if (menuItem.Layout == 212) return;
            LogicDorveroParameter logicDorveroParameter = Owner.MivaTra.EnqData(item.EntryId, menuItem.Layout, Trailers, "TForm18");
            // A rolled-back response leaves FejlGrund unchanged. Otherwise exactly four entries
            // are added from positions 30 to 33, even when empty, which is why IsFejlGrund looks
            // for a non-empty entry.
            if (logicDorveroParameter.Rollback) return;
            item.FejlGrund.Add(logicDorveroParameter.AktivUnit.Fields[30].Value);
            item.FejlGrund.Add(logicDorveroParameter.AktivUnit.Fields[31].Value);
            item.FejlGrund.Add(logicDorveroParameter.AktivUnit.Fields[32].Value);
            item.FejlGrund.Add(logicDorveroParameter.AktivUnit.Fields[33].Value);
        }

        /// <summary>
        /// Undersøg item ud fra møde item data
        /// </summary>
        /// <param name="item">Struktur item</param>
        private void GetMeeting(StructureItem item, int pageId)
        {
            // pageId selects the result page; the first call passes 1 and each recursive call asks
            // for the next page.
            LogicDorveroParameter lmp = Owner.MivaTra.EnqData(item.EntryId, Core.Constants.Functions.ConvertFormId("D093"), Trailers, "TForm18", pageId);
            if (lmp.Rollback) return;

            // The page counter and end marker are read once from this page's response and used
            // only after all rows are read.
            ParameterField pPage = lmp.AktivUnit.Fields.GetFieldByKey("F00PAGE         01");
            ParameterField pEnd = lmp.AktivUnit.Fields.GetFieldByKey("F000080");

            // index is the row number passed to GetFieldByKey, and each pass of the do loop reads
            // one row.
            int index = 0;
            do
            {
                bool dataError = false;
                MeetingMember meetingMember = new MeetingMember
                {
                    Label = lmp.AktivUnit.Fields.GetFieldByKey("F00FNAM", index) != null ? lmp.AktivUnit.Fields.GetFieldByKey("F00FNAM", index).Value : string.Empty
                };
                // The five cases run in order for each row. A missing key sets dataError, but the
                // later cases still run.
                for (int i = 0; i < 5; i++)
                {
                    switch (i)
                    {
                        case 0:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0082690781", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else meetingMember.Deltag = p.Value;
                            }
                            break;
                        case 1:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0082978781", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else meetingMember.Cc_l = p.Value;
                            }
                            break;
                        case 2:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0080544781", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else meetingMember.Dok_text = p.Value;
                            }
                            break;
                        case 3:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0082818781", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else meetingMember.Kund_dl = p.Value;
                            }
                            break;
                        case 4:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0082842781", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else
                                {
                                    meetingMember.K_at = p.Value;
                                    // A member is added only here, when the last key is present,
                                    // so a row missing an earlier key is still added with that
                                    // property unset. Example: rows 0 and 1 complete and row 2
                                    // absent adds two members, then the loop stops.
                                    item.MeetingMembers.Add(meetingMember);
                                }
                            }
                            break;
                    }
                }
                //Her afsluttes de 5 legder.
                index++;
                // The loop ends at the first row with any missing key, and no later rows on this
                // page are read.
                if (dataError) break;
            } while (true);

            if (pPage != null && pEnd != null)
            {
                int page = Core.Constants.Functions.GetIntValue(pPage.Value, 0);
                int end = Core.Constants.Functions.GetIntValue(pEnd.Value, 0);
                // Example: page 1 with end 3 requests page 2, whose own response decides whether
                // page 3 is fetched. GetIntValue is given 0 as its default, and no further page is
                // fetched when either field is absent.
                if (page < end) GetMeeting(item, pageId + 1);
            }
        }

        /// <summary>
        /// Udersøg item ud fra sign in/out informationer
        /// </summary>
        /// <param name="item">Struktur item</param>
        private void GetSignInOut(StructureItem item, int pageId)
        {
            // Uses the same paging scheme as GetMeeting, with the D926 form and its own page and
            // end keys.
            LogicDorveroParameter lmp = Owner.MivaTra.EnqData(item.EntryId, Core.Constants.Functions.ConvertFormId("D926"), Trailers, "TForm18", pageId);
            if (lmp.Rollback) return;

            ParameterField pPage = lmp.AktivUnit.Fields.GetFieldByKey("F000082         02");
            ParameterField pEnd = lmp.AktivUnit.Fields.GetFieldByKey("F000082");

            int index = 0;
            do
            {
                bool dataError = false;
                SignInAndOut signInAndOut = new SignInAndOut();
                // Eight positions are stepped through, but only cases 0, 1, 3, 5, 6 and 7 read
                // data; positions 2 and 4 match no case and do nothing.
                for (int i = 0; i < 8; i++)
                {
                    switch (i)
                    {
                        //Her hentes de forskellige kolonner data ud fra parameter feltet.
                        case 0:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0082690782", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else signInAndOut.Signer = p.Value;
                            }
                            break;
                        case 1:
                            {
                                ParameterField pDateChar = lmp.AktivUnit.Fields.GetFieldByKey("0080216782", index);
                                if (pDateChar == null)
                                {
                                    dataError = true;
                                }
                                else
                                {
                                    // Start is built only when both the date key and the time key
                                    // exist for the row; if either is missing, the row is marked
                                    // as failed.
                                    ParameterField pTimeChar = lmp.AktivUnit.Fields.GetFieldByKey("0080220782", index);
                                    if (pTimeChar == null)
                                    {
                                        dataError = true;
                                    }
                                    else signInAndOut.Start = Core.Constants.Functions.ConvertDorveroDateTime(pDateChar.Value, pTimeChar.Value);
                                }
                            }
                            break;
                        case 3:
                            {
                                ParameterField pDateChar = lmp.AktivUnit.Fields.GetFieldByKey("0080224782", index);
                                if (pDateChar == null)
                                {
                                    dataError = true;
                                }
                                else
                                {
                                    // End pairs its own date and time keys the same way Start
                                    // does.
                                    ParameterField pTimeChar = lmp.AktivUnit.Fields.GetFieldByKey("0080228782", index);
                                    if (pTimeChar == null)
                                    {
                                        dataError = true;
                                    }
                                    else signInAndOut.End = Core.Constants.Functions.ConvertDorveroDateTime(pDateChar.Value, pTimeChar.Value);
                                }
                            }
                            break;
                        case 5:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0081320782", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else signInAndOut.TidUsed = Core.Constants.Functions.ConvertDorveroTimeSpan(p.Value);
                            }
                            break;
                        case 6:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0080447782      01", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else signInAndOut.Siot = p.Value;
                            }
                            break;
                        case 7:
                            {
                                ParameterField p = lmp.AktivUnit.Fields.GetFieldByKey("0080544782", index);
                                if (p == null)
                                {
                                    dataError = true;
                                }
                                else
                                {
                                    signInAndOut.Body = p.Value;
                                    // A row is added only once its body key is found, in the last
                                    // case of the row.
                                    item.SignInAndOuts.Add(signInAndOut);
                                }
                            }
                            break;
                    }
                }
                index++;
                //Her afsluttes de 8 legder.
                if (dataError) break;
            } while (true);

            if (pPage != null && pEnd != null)
            {
                int page = Core.Constants.Functions.GetIntValue(pPage.Value, 0);
                int end = Core.Constants.Functions.GetIntValue(pEnd.Value, 0);
                if (page < end) GetSignInOut(item, pageId + 1);
            }
        }

        /// <summary>
        /// Undersøg item ud fra data positionerne
        /// </summary>
        /// <param name="item">Struktur item</param>
        private void GetData(StructureItem item)
        {
            ParameterMenuItem dsMenu = Owner.MenuItems.BaseMenuItem("DS01");
            // This request sends no trailers and no page number.
            LogicDorveroParameter lmp = Owner.MivaTra.EnqData(item.EntryId, dsMenu.Layout, "TForm18");
            
            // Values are picked by position in the response. The loop index is the field position,
            // each case copies one position into one property, and positions without a case are
            // skipped.
            for (int i = 0; i < lmp.AktivUnit.Fields.Count; i++)
            {
                ParameterField pf = lmp.AktivUnit.Fields[i];
                switch (i)
                {
                    case 5:
                        item.DocInfo = pf.Value;
                        break;
                    case 7:
                        item.DocStatus = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 9:
                        item.RefDocNumber = pf.Value;
                        break;
                    case 12:
                        item.DocType = pf.Value;
                        break;
                    case 15:
                        // Date and time sit in adjacent positions: the date at 15 and the time at
                        // 16 are combined into Created, and Start and End below pair 74 with 75
                        // and 76 with 77 the same way.
                        item.Created = Core.Constants.Functions.ConvertDorveroDateTime(pf.Value, lmp.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 18:
                        item.Filtype = pf.Value;
                        break;
                    case 21:
                        item.ActDoc = pf.Value;
                        break;
                    case 25:
                        item.DocInit = pf.Value;
                        break;
                    case 26:
                        item.DocInitName = pf.Value;
                        break;
                    case 28:
                        item.FollowUpByIA = pf.Value;
                        break;
                    case 29:
                        item.FollowUpByName = pf.Value;
                        break;
                    case 31:
                        item.FupPriorType = pf.Value;
                        break;
                    case 32:
                        item.FupPriorName = pf.Value;
                        break;
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                        // Positions 34 to 38 hold up to five copy recipients, each paired with the
                        // integer six positions later, and an empty recipient is skipped. Example:
                        // a value at 35 with 2 at 41 adds one CarbonCopying built from that value
                        // and 2.
                        if (string.IsNullOrEmpty(pf.Value)) break;
                        //Vi sizer lige inde med antalet.
                        item.CarbonCopyings.Add(new CarbonCopying(pf.Value, Core.Constants.Functions.GetIntValue(lmp.AktivUnit.Fields[i+6].Value, 0)));
                        break;
                    case 46:
                        item.Subject = pf.Value;
                        break;
                    case 48:
                        item.RefText = pf.Value;
                        break;
                    case 50:
                        item.CustomerNumber = pf.Value;
                        break;
                    case 51:
                        item.CustomerATT = pf.Value;
                        break;
                    case 53:
                        item.CustomerName = pf.Value;
                        break;
                    case 55:
                        item.Emailadresse = pf.Value;
                        break;
                    case 56:
                        item.FaxNumber = pf.Value;
                        break;
                    case 57:
                        item.PhoneNumberHeader = pf.Value;
                        break;
                    case 58:
                        item.PhoneNumber = pf.Value;
                        break;
                    case 59:
                        item.MobilNumber = pf.Value;
                        break;
                    case 61:
                        item.Permission = pf.Value;
                        break;
                    case 64:
                        // DocStatus at position 7 and Status at 64 are separate positions, and the
                        // item's Read and CanClose use DocStatus.
                        item.Status = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 66:
                        item.RemoveCC = pf.Value;
                        break;
                    case 67:
                        item.SalgOrdreLabel = pf.Value;
                        break;
                    case 68:
                        item.SalgOrdre = pf.Value;
                        break;
                    case 70:
                        item.PurchaceOrdreLabel = pf.Value;
                        break;
                    case 71:
                        item.PurchaceOrdre = pf.Value;
                        break;
                    case 73:
                        item.FupLabel = pf.Value;
                        break;
                    case 74:
                        item.Start = Core.Constants.Functions.ConvertDorveroDateTime(pf.Value, lmp.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 76:
                        item.End = Core.Constants.Functions.ConvertDorveroDateTime(pf.Value, lmp.AktivUnit.Fields[i + 1].Value);
                        break;
                    case 79:
                        item.FupPriorNumber = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 81:
                        item.SupplerNumber = pf.Value;
                        break;
                    case 84:
                        item.SupplerName = pf.Value;
                        break;
                    case 86:
                        item.PartType = pf.Value;
                        break;
                    case 88:
                        // The four cost positions 88, 90, 92 and 94 are parsed as integers, with 0
                        // given to GetIntValue as the default.
                        item.DocInvoice = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 90:
                        item.DocCos = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 92:
                        item.DocExtCost = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                    case 94:
                        item.DocCost = Core.Constants.Functions.GetIntValue(pf.Value, 0);
                        break;
                }
            }
        }
    }
}
