/*
 * Calendar item permissions; CalendarItem maps server values 1 to 4 onto these.
 */
namespace Dorvero.Core.MivaTra.Library {

    public enum PermissionType
    {
        User,
        Confidentiel,
        All,
        Private
    }

}
