using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
    /// <summary>
    /// The platform's alert that asks the user a yes/no question.
    /// </summary>
    public interface IDialog
    {
        Task<bool> DisplayAlert(string title, string message);
    }
}
