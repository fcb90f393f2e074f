/*
 * Carries a URL, a user name and a key as three plain strings behind settable properties with no
 * checks, so each stays null until assigned and any value is accepted.
 */
using Newtonsoft.Json;

namespace TelreTra.Azure
{
    public class AzureCredential
{
        private string _url;

        private string _username;

        private string _key;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
