using System.Collections.Generic;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// List of ParameterUint entries that all share the LogicDorveroParameter given at
    /// construction.
    /// </summary>
    public class UintCollection : List<ParameterUint>
    {
        private LogicDorveroParameter _dorveroParameter;
        public UintCollection(LogicDorveroParameter dorveroParameter)
        {
            _dorveroParameter = dorveroParameter;
        }
        public LogicDorveroParameter DorveroParameter { get => _dorveroParameter; }

        /// <summary>
        /// Wraps the form in a ParameterUint bound to this collection's parameter object.
        /// </summary>
        public void Add(pForm form)
        {
            base.Add(new ParameterUint(form, DorveroParameter));
        }
    }
}
