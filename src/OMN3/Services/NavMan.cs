using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace OMN3.Services
{
    /// <summary>
    /// Opens pages modally over the app's main page.
    /// </summary>
    public static class NavMan
    {
        public static Task<object> PushModalAsync(Page aPage)
        {
            return PushModalAsync(aPage, false);
        }

        /// <summary>
        /// With aWaitForResult, the task ends when the page is closed and gives its IModalResult
        /// result; otherwise it ends once the page is shown, with null.
        /// </summary>
        public static async Task<object> PushModalAsync(Page aPage, bool aWaitForResult)
        {
            var application = Application.Current;
            if (!aWaitForResult)
            {
                await application.MainPage.Navigation.PushModalAsync(aPage);
                return null;
            }

            var closed = new TaskCompletionSource<object>();
            void OnModalPopped(object sender, ModalPoppedEventArgs e)
            {
                if (e.Modal != aPage && !(e.Modal is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Contains(aPage)))
                    return;

                application.ModalPopped -= OnModalPopped;
                closed.TrySetResult((aPage as IModalResult)?.Result);
            }

            application.ModalPopped += OnModalPopped;
            await application.MainPage.Navigation.PushModalAsync(aPage);
            return await closed.Task;
        }
    }
}
