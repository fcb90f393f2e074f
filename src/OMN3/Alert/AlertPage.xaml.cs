/*
 * A content view that shows a title and message and, when OK is tapped, completes the given task
 * source with true so code awaiting that task resumes. Built with the parameterless constructor it
 * holds no task source and completes nothing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.Alert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentView
    {
        private readonly TaskCompletionSource<object> _taskCompletionSource;

        public AlertPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows the title and message; OK completes the task source.
        /// </summary>
        public AlertPage(string title, string message, TaskCompletionSource<object> tcs) : this()
        {
            TitleLabel.Text = title;
            MessageLabel.Text = message;
            _taskCompletionSource = tcs;
        }

        private void OkClicked(object sender, EventArgs e)
        {
            // TrySetResult leaves an already completed task as it is, so a second OK tap changes
            // nothing.
            _taskCompletionSource?.TrySetResult(true);
        }
    }
}
