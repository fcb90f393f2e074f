// Stand-in for the account functions of the app's service (omn3Functions: sign-up, sign-in and the
// subscriptions of an account), which are not on these machines. The accounts are kept in
// accounts.json in the folder the client is made with: for each email, its password's hash, its user
// id and the subscriptions given to it. It checks passwords against them; it gives no account a
// subscription by itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace omn3Functions.Accounts
{
    public class AccountsClient
    {
        private static readonly object _lock = new object();
        private readonly string _fileName;

        public AccountsClient(string folder)
        {
            _fileName = Path.Combine(folder, "accounts.json");
        }

        /// <summary>
        /// Makes an account and gives its user id; throws when the email or the password is empty or
        /// the email has one already.
        /// </summary>
        public Task<long> SignUpAsync(string email, string password)
        {
            return Change(accounts =>
            {
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                    throw new ArgumentException("An account needs an email and a password.");
                if (accounts.ContainsKey(email))
                    throw new InvalidOperationException($"There is an account for {email} already.");
                var account = new Account { PasswordHash = Hash(password), UserId = accounts.Values.Select(a => a.UserId).DefaultIfEmpty(0).Max() + 1 };
                accounts[email ?? ""] = account;
                return account.UserId;
            });
        }

        /// <summary>
        /// Gives the account's user id; throws when there is no such account or the password is wrong.
        /// </summary>
        public Task<long> SignInAsync(string email, string password)
        {
            return Change(accounts =>
            {
                if (!accounts.TryGetValue(email ?? "", out var account) || account.PasswordHash != Hash(password))
                    throw new UnauthorizedAccessException("The email or the password is wrong.");
                return account.UserId;
            });
        }

        /// <summary>
        /// The names of the subscriptions the user's account has.
        /// </summary>
        public Task<List<string>> SubscriptionsAsync(long userId)
        {
            return Change(accounts => accounts.Values.Where(a => a.UserId == userId).SelectMany(a => a.Subscriptions).ToList());
        }

        /// <summary>
        /// Gives the account a subscription, as the service's shop does when one is bought.
        /// </summary>
        public Task AddSubscriptionAsync(string email, string name)
        {
            return Change(accounts =>
            {
                accounts[email].Subscriptions.Add(name);
                return 0;
            });
        }

        private Task<T> Change<T>(Func<Dictionary<string, Account>, T> work)
        {
            lock (_lock)
            {
                var accounts = File.Exists(_fileName)
                    ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(_fileName))
                    : new Dictionary<string, Account>();
                var result = work(accounts);
                File.WriteAllText(_fileName, JsonConvert.SerializeObject(accounts, Formatting.Indented));
                return Task.FromResult(result);
            }
        }

        private static string Hash(string password)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }

        private class Account
        {
            public string PasswordHash { get; set; }

            public long UserId { get; set; }

            public List<string> Subscriptions { get; set; } = new List<string>();
        }
    }
}
