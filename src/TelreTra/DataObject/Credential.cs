namespace TelreTra.DataObject
{
    /// <summary>
    /// Sign-in credentials; the password is held as plain text.
    /// </summary>
    public class Credential
    {
        public Credential()
        {

        }

        /// <summary>
        /// Email and Password are not set by this constructor.
        /// </summary>
        public Credential(string email, string password)
        {
        }

        public string Email { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// True when both an email and a password are held.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password);
        }
    }
}
