/*
 * Wraps one error message in a settable string, given at construction.
 */
namespace TelreTra.Models
{
    public class CustomError
    {
        public string Error
        {
            set;
            get;
        }

        public CustomError(string error)
        {
            Error = error;
        }
    }
}
