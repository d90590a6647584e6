using System;
using System.Collections.Generic;
using Dorvero.Core.Constants;
using Dorvero.Core.MivaTra.DorveroParameter;

namespace Dorvero.Core.MivaTra.SchedulingBoard
{
    /// <summary>
    /// The list rows of a scheduling board reply (form type 34), each split into its tab-separated fields.
    /// </summary>
    public class SchedulingCollection : List<string[]>
    {
        public SchedulingCollection(LogicDorveroParameter owner)
        {
            Owner = owner ?? throw new ArgumentNullException("LogicDorveroParameter");
        }

        public LogicDorveroParameter Owner { get; }

        public void Add(string line)
        {
            Add(Functions.ConvertDorveroString(line).Split('\t'));
        }
    }
}
