using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using omn3Functions.Accounts;
using OMN3.Const;
using OMN3.Util;
using TelreTra.DataObject;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    /// <summary>
    /// The accounts of the sign-in service, whose folder the AccountsFolder setting names.
    /// </summary>
    public static class UserService
    {
        /// <summary>
        /// Makes an account; throws when the email has one already or there is no sign-in service.
        /// </summary>
        public static Task Create(string email, string password)
        {
            return Accounts.SignUpAsync(email, password);
        }

        /// <summary>
        /// Signs in and keeps the account signed in; throws when there is no such account or the
        /// password is wrong.
        /// </summary>
        public static async Task Login(string email, string password)
        {
            StaticSettings.UserId = await Accounts.SignInAsync(email, password);
            StaticSettings.Email = email;
            StaticSettings.Credentials = new Credential { Email = email, Password = password };
        }

        /// <summary>
        /// The names of the user's subscriptions; null when there is no sign-in service.
        /// </summary>
        public static async Task<List<string>> Subscriptions(long userId)
        {
            return Folder == "" ? null : await Accounts.SubscriptionsAsync(userId);
        }

        private static string Folder
        {
            get
            {
                string folder = Preferences.Get(Settings.AccountsFolder, "");
                return Directory.Exists(folder) ? folder : "";
            }
        }

        private static AccountsClient Accounts => Folder == ""
            ? throw new InvalidOperationException("There is no sign-in service.")
            : new AccountsClient(Folder);
    }
}
