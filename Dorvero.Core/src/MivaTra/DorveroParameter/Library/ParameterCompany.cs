using Dorvero.Core.Constants;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a Company
    /// </summary>
    public class ParameterCompany
    {
        #region Constructor
        public ParameterCompany(string[] values)
        { Number = Functions.GetIntValue(values[0], 0); Name = Functions.ConvertDorveroString(values[1]); }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of the Company.
        /// </summary>
        /// <value>The number.</value>
        public int Number { get; private set; }

        /// <summary>
        /// Gets the name of the Company.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }
        #endregion
    }
}
