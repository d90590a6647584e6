/*
 * Two-valued condition mode: Include is zero, also the enum's default, Exclude is one.
 */
namespace Dorvero.Core.MivaTra.SqlCreater.Library
{
    public enum ConditionMode
    {
        Include = 0,
        Exclude  = 1
    }
}
