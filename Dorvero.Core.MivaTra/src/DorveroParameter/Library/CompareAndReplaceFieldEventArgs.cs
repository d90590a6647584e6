using System;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// CompareAndReplace EventArgs
    /// </summary>
    public class CompareAndReplaceFieldEventArgs
    {
        private string _value;
        private bool _replace;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        /// <param name="replace"></param>
        public CompareAndReplaceFieldEventArgs(string value, bool replace)
        {
            // The value is stored together with a flag that says whether it should replace the
            // field content automatically.
            _value = value;
            _replace = replace;
        }

        /// <summary>
        /// Returns the Value
        /// </summary>
        public string Value => _value;

        /// <summary>
        /// Should it be replaced automatically 
        /// </summary>
        public bool Replace => _replace;
    }
}
