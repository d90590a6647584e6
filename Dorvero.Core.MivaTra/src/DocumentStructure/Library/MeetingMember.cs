using System;
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    /// <summary>
    /// Til registrering af Deltagere
    /// </summary>
    public class MeetingMember
    {
        /// <summary>
        /// Den meglæselige lable
        /// </summary>
        public string Label { get; internal set; }

        public string Deltag { get; internal set; }

        public string Cc_l { get; internal set; }

        public string Dok_text { get; internal set; }

        public string Kund_dl { get; internal set; }

        public string K_at { get; internal set; }

        /// <summary>
        /// Joins the non-empty fields with commas in a fixed order: Deltag, Cc_l, Dok_text,
        /// Kund_dl, K_at.
        /// </summary>
        public string ToString()
        {
            string deltager = String.Empty;
            if (!String.IsNullOrEmpty(Deltag)) deltager += deltager.Length > 0 ? "," + Deltag : Deltag;
            if (!String.IsNullOrEmpty(Cc_l)) deltager += deltager.Length > 0 ? "," + Cc_l : Cc_l;
            if (!String.IsNullOrEmpty(Dok_text)) deltager += deltager.Length > 0 ? "," + Dok_text : Dok_text;
            if (!String.IsNullOrEmpty(Kund_dl)) deltager += deltager.Length > 0 ? "," + Kund_dl : Kund_dl;
            if (!String.IsNullOrEmpty(K_at)) deltager += deltager.Length > 0 ? "," + K_at : K_at;
            return deltager;
        }
    }
    /// <summary>
    /// Kollektionsklassen MeetingMemberCollction med egenreferance til StructureItem gennem hele levetiden
    /// </summary>
    public class MeetingMemberCollction : List<MeetingMember>
    {
        /// <summary>
        /// Initialiser en ny instance af klassen med et tilknyttet StructureItem.
        /// </summary>
        /// <param name="structureItem">StructureItem</param>
        public MeetingMemberCollction(StructureItem structureItem)
        {
            StructureItem = structureItem ?? throw new ArgumentNullException("StructureItem");
        }

        /// <summary>
        /// Tilhørende StructureItem
        /// </summary>
        public StructureItem StructureItem { get; private set; }

        /// <summary>
        /// Tilføj et MeetingMember til listen med medlemmer.
        /// </summary>
        /// <param name="item">Den nye deltager en deltagertype i Dorvero8</param>
        public new void Add(MeetingMember item)
        {
            // Ved ren deltager, ellers nej.
            if (String.IsNullOrEmpty(item.Deltag) && String.IsNullOrEmpty(item.Kund_dl) &&
                String.IsNullOrEmpty(item.K_at) && String.IsNullOrEmpty(item.Cc_l)) return;

            // Tjek for om det er mere end blandsk
            if (String.IsNullOrWhiteSpace(item.Deltag) && String.IsNullOrWhiteSpace(item.Kund_dl) &&
                String.IsNullOrWhiteSpace(item.K_at) && String.IsNullOrWhiteSpace(item.Cc_l)) return;

            base.Add(item);
        }
    }
}
