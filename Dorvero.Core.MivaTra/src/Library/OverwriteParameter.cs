/*
 * Lists overwrite states from Note through Ok as a flags enum.
 */
using System;

namespace Dorvero.Core.MivaTra.Library {

    [Flags]
    public enum OverwriteParameter{
        Note,
        Create,
        Amend,
        OverwriteAllowed,
        Ok
    }

}
