namespace Dorvero.Core.MivaTra.DorveroParameter.Library
{
    /// <summary>
    /// Represents a user that works within the Dorvero System
    /// </summary>
    public class KeyAccount
    {
        #region Variables

        /// <summary>
        /// The user name
        /// </summary>
        private string _userName;
        /// <summary>
        /// The password
        /// </summary>
        private string _password;
        /// <summary>
        /// The user's full name
        /// </summary>
        private string _userFullName;
        /// <summary>
        /// The user's planning group
        /// </summary>
        private string _planningGroup;
        /// <summary>
        /// The user's id
        /// </summary>
        private string _userId;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Initializes a new Account
        /// </summary>
        /// <param name="username">The username</param>
        /// <param name="password">The password</param>
        public KeyAccount(string username, string password)
        { _userName = username; _password = password; _userFullName = string.Empty; _planningGroup = string.Empty; _userId = string.Empty; }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the User Id
        /// </summary>
        public string UserId
        { get { return _userId; } }

        /// <summary>
        /// Gets the User Name
        /// </summary>
        public string UserName
        { get { return _userName; } }

        /// <summary>
        /// Gets the Password
        /// </summary>
        public string Password
        { get { return _password; } }

        /// <summary>
        /// Gets the User's full name if provided
        /// </summary>
        public string FullUserName
        { get { return _userFullName; } }

        /// <summary>
        /// Gets the Plan Group of the user if provided
        /// </summary>
        public string PlanGroup
        { get { return _planningGroup; } }

        /// <summary>
        /// Gets the Key User
        /// </summary>
        public string KeyUserName
        { get { return string.Format("{0,-16}{1,-7}", _password, _userName); } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the UserId on an existing instance of the Key Account
        /// </summary>
        /// <param name="userId">The UserId</param>
        public void SetUserId(string userId)
        {
            _userId = userId;
        }

        /// <summary>
        /// Sets the full user name of an existing account
        /// </summary>
        /// <param name="userFullName">The user's full name.</param>
        public void SetUserFullName(string userFullName)
        {
            _userFullName = userFullName;
        }

        /// <summary>
        /// Set the planning group of an existing account
        /// </summary>
        /// <param name="planningGroup">The User's planning group.</param>
        public void SetPlanningGroup(string planningGroup)
        {
            _planningGroup = planningGroup;
        }

        /// <summary>
        /// Returns a string value representing this object
        /// </summary>
        /// <returns>A string value representing this object</returns>
        public override string ToString()
        {
            return UserName + ": " + FullUserName;
        }
        #endregion Methods
    }
}
