/*
 * Pairs the token returned by a login with its user id.
 */
namespace TelreTra.DataObject
{
    public class LoginResult
    {
        public string Token { get; set; }

        public int UserId { get; set; }
    }
}
