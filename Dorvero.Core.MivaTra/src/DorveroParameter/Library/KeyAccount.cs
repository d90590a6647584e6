/*
 * Holds a login name and password fixed at construction. A user id, full name and planning group
 * start empty and are filled later through the Set methods. ToString shows the user name and full
 * name.
 */
namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    public class KeyAccount
    {
        private string _userName;
        private string _password;
        private string _userFullName;
        private string _planningGroup;
        private string _userId;

        public KeyAccount(string username, string password)
        {
            _userName = username;
            _password = password;
            _userFullName = string.Empty;
            _planningGroup = string.Empty;
            _userId = string.Empty;
        }

        public string UserId
        {
            get { return _userId; }
        }

        public string UserName
        {
            get { return _userName; }
        }

        public string Password
        {
            get { return _password; }
        }

        public string FullUserName
        {
            get { return _userFullName; }
        }

        public string PlanGroup
        {
            get { return _planningGroup; }
        }

        public string KeyUserName
        {
            get
            {
                // Builds a fixed-width key: the password padded right to 16 characters, then the
                // user name padded to 7. E.g. "pw" and "ann" give "pw", 14 spaces, "ann", 4
                // spaces. Longer values are not cut, so they shift the layout.
                return string.Format("{0,-16}{1,-7}", _password, _userName);
            }
        }

        public void SetUserId(string userId)
        {
            _userId = userId;
        }
        public void SetUserFullName(string userFullName)
        {
            _userFullName = userFullName;
        }
        public void SetPlanningGroup(string planningGroup)
        {
            _planningGroup = planningGroup;
        }

        public override string ToString()
        {
            return UserName + ": " + FullUserName;
        }
    }
}
