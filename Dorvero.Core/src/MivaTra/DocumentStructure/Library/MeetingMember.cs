/*
 * Represents a meeting participant as optional text fields that join into one comma-separated
 * string. Its collection must be tied to a StructureItem and ignores members with no participant
 * data.
 */
using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DocumentStructure.Library
{
    public class MeetingMember
    {
        public string Label { get; internal set; }

        public string Deltag { get; internal set; }

        public string Cc_l { get; internal set; }

        public string Dok_text { get; internal set; }

        public string Kund_dl { get; internal set; }

        public string K_at { get; internal set; }

        /// <summary>
        /// Adds Deltag, Cc_l, Dok_text, Kund_dl and K_at in that order, skips null or empty ones,
        /// and puts commas only between parts. Label is left out. Example: Deltag "A" and K_at "B"
        /// with the rest null gives "A,B".
        /// </summary>
        public override string ToString()
        {
            string buffer = string.Empty;
            if (!string.IsNullOrEmpty(Deltag))
            {
                buffer += buffer.Length > 0 ? "," + Deltag : Deltag;
            }

            if (!string.IsNullOrEmpty(Cc_l))
            {
                buffer += buffer.Length > 0 ? "," + Cc_l : Cc_l;
            }

            if (!string.IsNullOrEmpty(Dok_text))
            {
                buffer += buffer.Length > 0 ? "," + Dok_text : Dok_text;
            }

            if (!string.IsNullOrEmpty(Kund_dl))
            {
                buffer += buffer.Length > 0 ? "," + Kund_dl : Kund_dl;
            }

            if (!string.IsNullOrEmpty(K_at))
            {
                buffer += buffer.Length > 0 ? "," + K_at : K_at;
            }

            return buffer;
        }
    }

    public class MeetingMemberCollction : List<MeetingMember>
    {
        public MeetingMemberCollction(StructureItem structureItem) : base()
        {
            // A null StructureItem throws here, so StructureItem is never null afterwards.
            StructureItem = structureItem ?? throw new System.ArgumentNullException("StructureItem");
        }

        public new void Add(MeetingMember item)
        {
            // Only Deltag, Kund_dl, K_at and Cc_l are checked, so a member that has only Dok_text
            // or Label is dropped.
            if (string.IsNullOrEmpty(item.Deltag) && string.IsNullOrEmpty(item.Kund_dl) && string.IsNullOrEmpty(item.K_at) && string.IsNullOrEmpty(item.Cc_l))
            {
                return;
            }

            // Also drops members whose four checked fields are all whitespace, e.g. Deltag " "
            // with the others null.
            if (string.IsNullOrWhiteSpace(item.Deltag) && string.IsNullOrWhiteSpace(item.Kund_dl) && string.IsNullOrWhiteSpace(item.K_at) && string.IsNullOrWhiteSpace(item.Cc_l))
            {
                return;
            }

            base.Add(item);
        }

        public StructureItem StructureItem { get;  private set; }
    }
}
