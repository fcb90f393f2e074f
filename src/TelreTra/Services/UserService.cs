using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMN3.Const;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    /// <summary>
    /// The accounts of the sign-in service, kept in accounts.json in the folder the AccountsFolder
    /// setting names: for each email, its password's hash.
    /// </summary>
    public static class UserService
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Makes an account; throws when the email has one already or there is no sign-in service.
        /// </summary>
        public static Task Create(string email, string password)
        {
            lock (_lock)
            {
                var accounts = Read();
                if (accounts.ContainsKey(email))
                    throw new InvalidOperationException($"There is an account for {email} already.");
                accounts[email] = Hash(password);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(accounts));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Signs in; throws when there is no such account or the password is wrong.
        /// </summary>
        public static Task Login(string email, string password)
        {
            lock (_lock)
            {
                if (!Read().TryGetValue(email ?? "", out var hash) || hash != Hash(password))
                    throw new UnauthorizedAccessException("The email or the password is wrong.");
            }
            return Task.CompletedTask;
        }

        private static string FilePath
        {
            get
            {
                string folder = Preferences.Get(Settings.AccountsFolder, "");
                if (folder == "" || !Directory.Exists(folder))
                    throw new InvalidOperationException("There is no sign-in service.");
                return Path.Combine(folder, "accounts.json");
            }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        private static string Hash(string password)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }
    }
}
