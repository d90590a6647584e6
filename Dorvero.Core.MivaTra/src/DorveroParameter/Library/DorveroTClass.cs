/*
 * Parses a block of text lines. The first line, if non-empty, is split into a four-character Tran
 * and the remaining Call. Every other line is joined into Message with newlines, and Trans puts
 * Tran and Call back together.
 */
using System;
using System.Linq;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class DorveroTClass
    {
        public string Tran { get; set; } = string.Empty;
        public string Call { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;

        public DorveroTClass(string[] lines)
        {
            for (int i = 0; i < lines.Count(); i++)
            {
                string line = lines[i];
                // Only index 0 can supply Tran and Call, and that line must have at least four
                // characters. An empty first line is appended to Message, which adds nothing, so
                // Message gets no leading newline.
                if (i == 0 && !string.IsNullOrEmpty(line))
                {
                    Tran = lines.First().Substring(0, 4);
                    Call = lines.First().Substring(4);
                }
                else
                {
                    if (!string.IsNullOrEmpty(Message))
                        Message += Environment.NewLine;
                    Message += line;
                }
            }
        }

        public string Trans { get => Tran + Call; }
    }
}
