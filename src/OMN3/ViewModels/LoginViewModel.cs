/*
 * Drives a screen that toggles between signing in and signing up, takes the entered email and
 * password, and opens three web links. The constructor wires each command to a private handler,
 * then calls LoginSignin once so the screen starts in sign-in mode with its texts filled.
 * LoginAsync reads the mode flag that LoginSignin flips to choose between creating an account and
 * logging in to one. On success it raises a page-switch event whose target comes from the command
 * parameter or a default. The link commands share OpenLinkAsync, which looks each address up in
 * preferences.
 */
namespace OMN3.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using OMN3.Resources;
    using TelreTra.Interfaces;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    using OMN2Core.GPX.GPX11;
    public partial class LoginViewModel : BaseViewModel, INotifyPropertyChanged
    {
        string _ButtonText;
        string _email;
        string _password;
        string _labelLoginSignup;
        string _SignInLabelText;
        /// <summary>
        /// True means logging in to an existing account and false means creating one; only
        /// LoginSignin changes it.
        /// </summary>
        bool SignInMode;
        ICommand _loginCommand;
        ICommand _loginSigninCommand;
        ICommand _helpLoggingInUrlCommand;
        ICommand _privacyPolicyUrlCommand;
        ICommand _melvatraComUrlCommand;
        ICommand _skipCommand;

        public LoginViewModel()
        {
            
            this.LoginCommand = new Command<object>(this.LoginAsync);
            this.LoginSigninCommand = new Command<object>(this.LoginSignin);
            this.HelpLoggingInUrlCommand = new Command<object>(this.HelpLoggingInURL);
            this.PrivacyPolicyUrlCommand = new Command<object>(this.PrivacyPolicyURL);
            this.MelvatraComUrlCommand = new Command<object>(this.MelvatraComURL);
            this.SkipCommand = new Command<object>(Skip);
            // SignInMode starts false, so this first toggle sets it to true and fills the three
            // texts for sign-in; without this call the texts stay null until the user toggles.
            this.LoginSignin(null);
        }

        public ICommand LoginCommand
        {
            get
            {
                return _loginCommand;
            }
            set
            {
                _loginCommand = value;
                RaisePropertyChanged(() => LoginCommand);
            }
        }

        public ICommand LoginSigninCommand
        {
            get
            {
                return _loginSigninCommand;
            }
            set
            {
                _loginSigninCommand = value;
                RaisePropertyChanged(() => LoginSigninCommand);
            }
        }

        public ICommand HelpLoggingInUrlCommand
        {
            get
            {
                return _helpLoggingInUrlCommand;
            }
            set
            {
                _helpLoggingInUrlCommand = value;
                RaisePropertyChanged(() => HelpLoggingInUrlCommand);
            }
        }

        public ICommand PrivacyPolicyUrlCommand
        {
            get
            {
                return _privacyPolicyUrlCommand;
            }
            set
            {
                _privacyPolicyUrlCommand = value;
                RaisePropertyChanged(() => PrivacyPolicyUrlCommand);
            }
        }

        public ICommand MelvatraComUrlCommand
        {
            get
            {
                return _melvatraComUrlCommand;
            }
            set
            {
                _melvatraComUrlCommand = value;
                RaisePropertyChanged(() => MelvatraComUrlCommand);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return _skipCommand;
            }
            set
            {
                _skipCommand = value;
                RaisePropertyChanged(() => SkipCommand);
            }
        }

        /// <summary>
        /// Has no getter, so a binding can only push the typed text in; LoginAsync passes it to
        /// UserService as it is, with no check for null or empty.
        /// </summary>
        public string Email
        {
            set
            {
                _email = value;
            }
        }

        /// <summary>
        /// Write-only like Email: the value is read only by LoginAsync.
        /// </summary>
        public string Password
        {
            set
            {
                _password = value;
            }
        }

        public string LabelLoginSignup
        {
            get
            {
                return _labelLoginSignup;
            }
            set
            {
                // Raises a change only when the text differs.
                if (_labelLoginSignup != value)
                {
                    _labelLoginSignup = value;
                    RaisePropertyChanged(() => LabelLoginSignup);
                }
            }
        }

        public string ButtonText
        {
            get
            {
                return _ButtonText;
            }
            set
            {
                if (_ButtonText != value)
                {
                    _ButtonText = value;
                    RaisePropertyChanged(() => ButtonText);
                }
            }
        }

        public string SignInLabelText
        {
            get
            {
                return _SignInLabelText;
            }
            set
            {
                {
                    // Unlike the two texts above, this setter raises a change on every set, even
                    // when the value is unchanged.
                    _SignInLabelText = value;
                    RaisePropertyChanged(() => SignInLabelText);
                }
            }
        }
   
        /// <summary>
        /// Each call flips the mode, then reads each of the three texts from settings for the new
        /// mode, with the second argument as the default text. For example, going from sign-in to
        /// sign-up sets ButtonText from ResourceManager.Login.SignUpText2, with Sign-Up as the
        /// default.
        /// </summary>
        public void LoginSignin(object parameter)
        {
            this.SignInMode = !this.SignInMode;

            this.LabelLoginSignup = this.SignInMode ? ManageLayers.SettingsManager.GetValue("ResourceManager.Login.SignUpText", "(If you haven't created account yet, you could create it)") :
                                                      ManageLayers.SettingsManager.GetValue("ResourceManager.Login.SignInText", "(If you already created account and wish to login, do so)");
            this.ButtonText = this.SignInMode ? ManageLayers.SettingsManager.GetValue("ResourceManager.Login.SignInText2", "Sign-In") :
                                                ManageLayers.SettingsManager.GetValue("ResourceManager.Login.SignUpText2", "Sign-Up");
            this.SignInLabelText = this.SignInMode ? ManageLayers.SettingsManager.GetValue("ResourceManager.Login.DontHaveAccount", "Do not have account yet?") : ManageLayers.SettingsManager.GetValue("ResourceManager.Login.AlreadyHaveAccount", "Already have account?");
        }

        static void Skip(object parameter)
        {
            // The sender is null here, while LoginAsync passes this; a command parameter names the
            // target page as a string, and without one the target is LoginToMainNotReload.
            DeviceEventManager.RaiseSwitchPageEvent(null, parameter != null ? parameter.ToString() : "LoginToMainNotReload");
        }

        /// <summary>
        /// Catches its own exceptions: a failed connectivity check counts as no internet, and a
        /// failed create or login shows its message in an alert. With no internet the method
        /// returns without an alert and switches no page.
        /// </summary>
        async void LoginAsync(object parameter)
        {

            // Opens a new SQLite connection on App.DBPath on each call; the service is used only
            // for the connectivity check.
            IDatabaseService databaseService     = new TelreTra.Services.DatabaseService(new SQLite.SQLiteConnection(OMN3.App.DBPath), Xamarin.Essentials.FileSystem.CacheDirectory);
            bool hasInternet = false;
            try
            {

                // The connectivity check runs only when SignInMode is false. When SignInMode is
                // true the connection is assumed, so a failure there surfaces only when the login
                // call fails.
                if (!SignInMode)
                {
                    hasInternet = await databaseService.LoadDataFromCloud_CheckIfInternet();
                }
                else hasInternet = true;
            }
            catch (Exception ex)
            {
                // The error is dropped, and hasInternet false makes the rest of the method skip.
                hasInternet = false;
            }

            if (hasInternet)
            {
                try
                {
                    // When SignInMode is false a new account is created, otherwise an existing one
                    // is logged in. The page switch is raised only after the awaited call returns
                    // without throwing.
                    if (!SignInMode)
                    {
                        await TelreTra.Services.UserService.Create(_email, _password);
                        // A new account defaults to LoginToMainNotReload and a login below
                        // defaults to LoginToMainReload; a command parameter overrides both.
                        DeviceEventManager.RaiseSwitchPageEvent(this, parameter != null ? parameter.ToString() : "LoginToMainNotReload");
                    }
                    else
                    {

                        await TelreTra.Services.UserService.Login(_email, _password);
                        DeviceEventManager.RaiseSwitchPageEvent(this, parameter != null ? parameter.ToString() : "LoginToMainReload");
                    }
                }
                catch (Exception e)
                {
                    // Only the exception's message is shown, and the page stays so the user can
                    // try again.
                    await App.AlertAsync(e.Message);
                }
            }

        }

        /// <summary>
        /// The parameter is ignored. Each of the three link handlers passes a fixed preferences key
        /// and discards the returned task.
        /// </summary>
        void HelpLoggingInURL(object parameter)
        { 
            _ = OpenLinkAsync(Const.Settings.HelpLoggingInUrl);
        }

        void PrivacyPolicyURL(object parameter)
        {
            _ = OpenLinkAsync(Const.Settings.PrivacyPolicyUrl);
        }

        void MelvatraComURL(object parameter)
        {
            _ = OpenLinkAsync(Const.Settings.WebsiteUrl);
        }

        /// <summary>
        /// Opens the address the setting holds.
        /// </summary>
        static async Task OpenLinkAsync(string key)
        {
            // The key names a Preferences entry, not the address itself; a missing entry reads as
            // empty and leads to the NoLinkSet alert instead of a launch.
            var url = Preferences.Get(key, "");
            if (string.IsNullOrEmpty(url))
                await App.AlertAsync(AppResources.NoLinkSet);
            else
                await Launcher.OpenAsync(url);
        }
    }
}
