/*
 * Defines two submission kinds; Enqueries is explicitly 10, leaving a gap after Update.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public enum SumbitType
    {
        Update = 0,
        Enqueries = 10,
    }
}
