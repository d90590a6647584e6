/*
 * Keeps a list of ParameterUint entries tied to one LogicDorveroParameter, which is given at
 * construction. Adding a pForm wraps it in a new ParameterUint that receives that same parameter
 * object.
 */
using System.Collections.Generic;
using Dorvero.Core.MivaTra.Library;

namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class UintCollection : List<ParameterUint>
    {
        private LogicDorveroParameter _dorveroParameter;

        public LogicDorveroParameter DorveroParameter
        {
            get { return _dorveroParameter; }
        }

        public UintCollection(LogicDorveroParameter dorveroParameter)
        {
            _dorveroParameter = dorveroParameter;
        }

        /// <summary>
        /// This overload sits beside the inherited Add(ParameterUint), which still accepts entries
        /// built elsewhere.
        /// </summary>
        public void Add(pForm form)
        {
            Add(new ParameterUint(form, this.DorveroParameter));
        }
    }
}
