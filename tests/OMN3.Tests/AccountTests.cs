/*
 * Tests signing up and signing in through the scripted program runner, and GPX sync between stores
 * whose home folders share one cloud folder and one accounts folder under a temporary root. Home
 * writes a settings file that names those two folders. Store points HOME at a home folder before
 * it opens that home's SQLite store, so the store made last is the one the program uses.
 * Connectivity is one shared switch, and every test starts and ends with it on. The last tests run
 * the sync handler on a refused delete, sync subscriptions from the accounts client, and download
 * a blob from a local HTTP listener that checks the request's signature.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;
using omn3Functions.Accounts;
using OMN3.Const;
using Plugin.Connectivity;
using SQLite;
using TelreTra.Azure;
using TelreTra.Models;
using TelreTra.Services;
using TelreTra.Services.Utils;
using Xamarin.Essentials;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// Signing in, and two stores, each in a home folder of its own, that share one cloud folder.
    /// </summary>
    public class AccountTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test object, so tests never meet each other's files; Dispose
        /// removes all of it.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "omn3-account-" + Guid.NewGuid().ToString("N"));
        private string Cloud => Path.Combine(_root, "cloud");
        private string Accounts => Path.Combine(_root, "accounts");

        public AccountTests()
        {
            Directory.CreateDirectory(Cloud);
            Directory.CreateDirectory(Accounts);
            // One test turns connectivity off, so each test starts with it on.
            CrossConnectivity.Current.IsConnected = true;
        }

        public void Dispose()
        {
            // Turned back on before the folder goes, so a test that fails while offline doesn't
            // leave later tests offline.
            CrossConnectivity.Current.IsConnected = true;
            // A recursive delete that takes the homes, the cloud folder and the accounts folder
            // together.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// The settings file, the store's database and the GPX folder all sit under this folder in
        /// a home.
        /// </summary>
        private static string AppData(string home) => Path.Combine(home, "Library", "Application Support", "OMN3");

        private static string Gpx(string home) => Path.Combine(AppData(home), "GPX");

        /// <summary>
        /// A home folder whose settings name the cloud and the sign-in service.
        /// </summary>
        private string Home(string name)
        {
            var home = Path.Combine(_root, name);
            Directory.CreateDirectory(AppData(home));
            // Every home made in one test names the same cloud and accounts folders, which is how
            // its stores share data and accounts.
            File.WriteAllText(Path.Combine(AppData(home), "preferences.json"),
                $"{{\"CloudFolder\": \"{Cloud}\", \"AccountsFolder\": \"{Accounts}\"}}");
            return home;
        }

        /// <summary>
        /// The store of the home folder, which becomes the one in use.
        /// </summary>
        private static DatabaseService Store(string home, long userId)
        {
            // HOME is process-wide, so the tests call Store again before each use to make that
            // home's store the current one.
            Environment.SetEnvironmentVariable("HOME", home);
            // The database file sits in the home's application data folder, and UserId picks whose
            // records the store syncs.
            return new DatabaseService(new SQLiteConnection(Path.Combine(AppData(home), "omn3.db3")), home) { UserId = userId };
        }

        [Fact]
        public void SignUpThenSignInSucceedsAndAWrongPasswordIsRefused()
        {
            var home = Home("person");
            // The script switches the form to sign-up, fills it in, submits it and shows the
            // screen; quit: ends the run.
            var (signUp, _) = ProgramRunner.Run(home,
                "tap btnSignInSignUp\ntype txtEmail walker@example.org\ntype txtPassword hill-top\ntap btnLogin\nshow\nquit:\n");
            // This run signs up the same email again and is refused, switches back to sign-in,
            // fails with a wrong password and then succeeds with the right one; each OK dismisses
            // a message.
            var (signIn, _) = ProgramRunner.Run(home,
                "show\ntap btnSignInSignUp\ntype txtEmail walker@example.org\ntype txtPassword other\ntap btnLogin\nOK\n" +
                "tap btnSignInSignUp\ntype txtPassword wrong\ntap btnLogin\nOK\ntype txtPassword hill-top\ntap btnLogin\nshow\nquit:\n");

            // Only the output from the first show onward is checked, so the sign-in window drawn
            // before signing up doesn't count.
            Assert.DoesNotContain("window \"Sign in\"", signUp.Substring(signUp.IndexOf("> show")));
            Assert.Contains("Button btnLogin \"Sign-In\"", signIn);
            Assert.Contains("There is an account for walker@example.org already.", signIn);
            Assert.Contains("The email or the password is wrong.", signIn);
            // The last show comes after the right password, so by then the window must have gone.
            var last = signIn.Substring(signIn.LastIndexOf("> show"));
            Assert.DoesNotContain("window \"Sign in\"", last);
            // The first account in the accounts folder gets user ID 1, and signing in writes it to
            // the settings file.
            Assert.Contains("\"StaticSettings.UserId\": \"1\"", File.ReadAllText(Path.Combine(AppData(home), "preferences.json")));
        }

        [Fact]
        public async Task GpxPushedByOneStoreIsPulledByAnother()
        {
            var laptop = Home("laptop");
            Directory.CreateDirectory(Path.Combine(Gpx(laptop), "Walks"));
            File.WriteAllText(Path.Combine(Gpx(laptop), "Walks", "hill.gpx"), "<gpx version=\"1.1\" creator=\"hand\"/>");
            // The laptop pushes its GPX folder to the cloud for user 7, subfolder included; true
            // means the sync ran online.
            Assert.True(await Store(laptop, 7).LoadDataFromCloud_CheckIfInternet());

            var desktop = Home("desktop");
            Assert.True(await Store(desktop, 7).LoadDataFromCloud_CheckIfInternet());
            var other = Home("other");
            // User 8 shares the cloud folder but must get none of user 7's files; its result isn't
            // checked.
            await Store(other, 8).LoadDataFromCloud_CheckIfInternet();

            Assert.Equal("<gpx version=\"1.1\" creator=\"hand\"/>", File.ReadAllText(Path.Combine(Gpx(desktop), "Walks", "hill.gpx")));
            // The other user doesn't even get a GPX folder, so nothing was written for them.
            Assert.False(Directory.Exists(Gpx(other)));
        }

        /// <summary>
        /// A GPX deleted on one store while another changed it is kept as the cloud has it, and
        /// the cloud's copy is archived on the store that deleted it.
        /// </summary>
        [Fact]
        public async Task DeletingAGpxChangedElsewhereKeepsTheCloudsCopy()
        {
            var laptop = Home("laptop");
            var desktop = Home("desktop");
            Directory.CreateDirectory(Gpx(laptop));
            File.WriteAllText(Path.Combine(Gpx(laptop), "hill.gpx"), "<gpx/>");
            // The laptop pushes hill.gpx and the desktop pulls it, so both hold the same record
            // before their copies part.
            await Store(laptop, 7).SyncOfflineData();
            await Store(desktop, 7).SyncOfflineData();
            File.WriteAllText(Path.Combine(Gpx(desktop), "hill.gpx"), "<gpx creator=\"desktop\"/>");
            // The desktop's change reaches the cloud while the laptop still holds the old copy.
            await Store(desktop, 7).SyncOfflineData();

            var store = Store(laptop, 7);
            // Assert.Single checks that there is exactly one record and hands it to the delete.
            await store.DeleteGpxAsync(Assert.Single(await store.GetGpxDbCollectionAsync()));
            await store.SyncOfflineData();

            // On the conflict, the cloud's newer content lands in the laptop's Archive folder and
            // the record is kept.
            Assert.Equal("<gpx creator=\"desktop\"/>", File.ReadAllText(Path.Combine(AppData(laptop), "Archive", "hill.gpx")));
            Assert.False(Assert.Single(await store.GetGpxDbCollectionAsync()).IsDeleted);
        }

        /// <summary>
        /// A GPX's delete that the service refuses with no record in its answer, as for one it
        /// doesn't hold, is taken as done.
        /// </summary>
        [Fact]
        public async Task RefusedDeleteWithNoRecordInTheAnswerIsTakenAsDone()
        {
            // The operation goes straight through the sync handler, with no store or service
            // behind it.
            var result = await new SyncHandler().ExecuteTableOperationAsync(new RefusedDelete());

            // In place of a record from the service, the handler answers with a deleted flag set
            // to true.
            Assert.True((bool)result["deleted"]);
        }

        /// <summary>
        /// A delete on GpxDb that fails with a 404 whose body holds only a message and no record.
        /// </summary>
        private class RefusedDelete : IMobileServiceTableOperation
        {
            public string TableName => "GpxDb";

            public MobileServiceTableOperationKind Kind => MobileServiceTableOperationKind.Delete;

            public Task<JObject> ExecuteAsync() => throw new MobileServiceInvalidOperationException("Not found",
                new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("{\"message\": \"Not found\"}") });

            /// <summary>
            /// The local copy of the item is an empty object.
            /// </summary>
            public Task<JObject> GetTableItem() => Task.FromResult(new JObject());
        }

        [Fact]
        public async Task OfflineSyncLeavesBothSidesAsTheyWere()
        {
            var desktop = Home("desktop");
            Directory.CreateDirectory(Gpx(desktop));
            File.WriteAllText(Path.Combine(Gpx(desktop), "hill.gpx"), "<gpx/>");
            await Store(desktop, 7).SyncOfflineData();
            // The cloud's GpxDb.json as the desktop left it, kept so it can be compared after the
            // failed sync.
            var cloud = File.ReadAllText(Path.Combine(Cloud, "GpxDb.json"));

            var laptop = Home("laptop");
            Directory.CreateDirectory(Gpx(laptop));
            File.WriteAllText(Path.Combine(Gpx(laptop), "dale.gpx"), "<gpx/>");
            // With connectivity off, the sync must return false before it touches either side.
            CrossConnectivity.Current.IsConnected = false;
            Assert.False(await Store(laptop, 7).LoadDataFromCloud_CheckIfInternet());

            Assert.Equal(cloud, File.ReadAllText(Path.Combine(Cloud, "GpxDb.json")));
            // dale.gpx stays the only file here: it isn't pushed, and hill.gpx isn't pulled.
            Assert.Equal(new[] { "dale.gpx" }, Directory.GetFiles(Gpx(laptop)).Select(Path.GetFileName));
        }

        [Fact]
        public async Task SubscriptionsAreOnlyThoseTheServiceGave()
        {
            var home = Home("person");
            // UserId is 0 until sign-up gives the real one.
            var store = Store(home, 0);
            // The accounts client works on the same accounts folder that every home's settings
            // name.
            var service = new AccountsClient(Accounts);
            store.UserId = await service.SignUpAsync("walker@example.org", "hill-top");

            // Subscriptions is reached through the type, so its list is static; with no
            // subscription given yet, the first sync must leave it empty.
            await MySubscriptions.SyncAsync(store, store.UserId);
            Assert.Empty(MySubscriptions.Subscriptions);
            await service.AddSubscriptionAsync("walker@example.org", "Standard");
            await MySubscriptions.SyncAsync(store, store.UserId);

            // After the service adds a subscription, the next sync gives exactly that one, by
            // name.
            Assert.Equal("Standard", Assert.Single(MySubscriptions.Subscriptions).Name);
        }

        [Fact]
        public async Task ABlobDownloadIsSignedInTheSharedKeyForm()
        {
            // Any Base64 key will do, because the listener signs with the same bytes.
            var key = Convert.ToBase64String(Encoding.UTF8.GetBytes("blob account key"));
            // A free local port; the URL ends in a slash because HttpListener prefixes need one.
            var url = $"http://127.0.0.1:{StaticServer.FreePort()}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The listener answers one request in the background. It returns 200 when the
            // Authorization header matches the Shared Key signature it works out itself and 403
            // otherwise, sending the same body either way.
            _ = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                // The string to sign is the verb, eleven empty standard header fields, the x-ms
                // headers in order, and then /account/container/blob as the canonical resource.
                var signed = "GET\n\n\n\n\n\n\n\n\n\n\n\nx-ms-date:" + context.Request.Headers["x-ms-date"] +
                             "\nx-ms-version:2012-02-12\n/walker/gpx/hills/dale.gpx";
                // HMAC-SHA256 of the UTF-8 string under the decoded key, in Base64.
                var signature = Convert.ToBase64String(new HMACSHA256(Convert.FromBase64String(key)).ComputeHash(Encoding.UTF8.GetBytes(signed)));
                var body = Encoding.UTF8.GetBytes("<gpx/>");
                // A wrong signature still gets the body, so only the status code tells a good
                // request from a bad one.
                context.Response.StatusCode = context.Request.Headers["Authorization"] == "SharedKey walker:" + signature ? 200 : 403;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            // The account name must match the one the listener puts in its canonical resource and
            // expects in the Authorization header.
            var storage = new Storage { Account = "walker", Key = key, BlobEndPoint = url.TrimEnd('/'), SharedKeyAuthorizationScheme = "SharedKey" };

            var blob = await storage.GetBlobAsync("gpx", "hills/dale.gpx");

            Assert.NotNull(blob);
            // The listener sends UTF-8, but the check decodes Content as UTF-16, so the blob's
            // Content must hold the text re-encoded that way.
            Assert.Equal("<gpx/>", Encoding.Unicode.GetString(blob.Content));
        }
    }
}
