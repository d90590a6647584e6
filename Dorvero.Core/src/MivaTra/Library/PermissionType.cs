/*
 * Defines four permission levels, each given an explicit value from zero through three.
 */
namespace Dorvero.Core.MivaTra.Library
{
    public enum PermissionType
    {
        User      = 0,
        Confidentiel = 1,
        All = 2,
        Private =3
    }
}
