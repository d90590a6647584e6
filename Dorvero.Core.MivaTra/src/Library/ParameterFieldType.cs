namespace Dorvero.Core.MivaTra.Library
{

    /// <summary>
    /// Type of parameter in a parameter field.
    /// </summary>
    public enum ParameterFieldType
    {
        /// <summary>Empty field.</summary>
        Empty = -1,

        /// <summary>Unprotected parameter field.</summary>
        Unprotected = 0,

        /// <summary>Protected parameter field.</summary>
        Protected = 1,

        /// <summary>Protected parameter field but the line has already been replaced.</summary>
        ProtectedButUsed = 2,

        /// <summary>Key word field.</summary>
        KeyWord = 9
    }

}
