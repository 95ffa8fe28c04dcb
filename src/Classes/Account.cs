/*
 * Holds one account as six settable string properties, with no logic or validation: Name, Poster,
 * Address, Mac, Username and Password.
 */
namespace belreren.Classes
{
    /// <summary>
    /// Class for accounts
    /// </summary>
    public class Account
    {
        #region Properties

        public string Name { get; set; }

        public string Poster { get; set; }

        public string Address { get; set; }

        public string Mac { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        #endregion
    }
}
