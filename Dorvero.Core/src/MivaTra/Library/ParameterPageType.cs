/*
 * Enumerates page and sub-page navigation steps plus refresh; None is -1, below zero.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public enum ParameterPageType
    {
        None = -1,
        PreviousPage = 0,
        NextPage = 1,
        PreviousSubPage = 2,
        NextSubPage = 3,
        Refresh = 4
    }
}
