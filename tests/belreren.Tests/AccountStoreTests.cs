using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using belreren.Classes;
using belreren.Config;
using Xunit;

namespace belreren.Tests
{
    // SettingsMng.ConfigFolder is static: every test that sets it belongs to this collection.
    [Collection("ConfigFolder")]
    public class AccountStoreTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh folder, since xUnit builds a new instance for every test and
        /// Dispose removes the folder, so no test sees another's info.txt.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "belreren-accounts-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The three accounts fill different fields (MAC only, credentials only, a file path as
        /// address), so a field read back into the wrong place shows up.
        /// </summary>
        private static readonly Account Mag = new Account { Name = "Portal", Poster = "C:\\p.png", Address = "http://127.0.0.1:8080/c/", Mac = "00:1A:79:00:00:01", Username = "", Password = "" };
        private static readonly Account Xtream = new Account { Name = "Xtream", Poster = "", Address = "http://127.0.0.1:8080", Mac = "", Username = "user", Password = "pass" };
        private static readonly Account M3u = new Account { Name = "List", Poster = "", Address = "C:\\lists\\tv.m3u", Mac = "", Username = "", Password = "" };

        public AccountStoreTests()
        {
            SettingsMng.ConfigFolder = folder;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NoFileMeansNoAccounts()
        {
            Assert.Empty(AccountStore.GetAccounts());
        }

        [Fact]
        public async Task AccountsSavedAtOnceAreAllReadBackFromInfoTxt()
        {
            // MainWindow2.SaveAccountsAsync saves each account in its own task
            await Task.WhenAll(new[] { Mag, Xtream, M3u }.Select(account => Task.Run(() => AccountStore.SaveAccount(account))));

            Assert.True(File.Exists(Path.Combine(folder, "info.txt")));
            var accounts = AccountStore.GetAccounts();
            // The names are sorted because the order in which the parallel saves land is not
            // fixed.
            Assert.Equal(new[] { "List", "Portal", "Xtream" }, accounts.Select(x => x.Name).OrderBy(x => x));
            var mag = accounts.Single(x => x.Name == "Portal");
            Assert.Equal(("C:\\p.png", "http://127.0.0.1:8080/c/", "00:1A:79:00:00:01"), (mag.Poster, mag.Address, mag.Mac));
            var xtream = accounts.Single(x => x.Name == "Xtream");
            Assert.Equal(("user", "pass"), (xtream.Username, xtream.Password));
        }

        [Fact]
        public void UpdateAndDeleteChangeOnlyTheirAccount()
        {
            AccountStore.SaveAccount(Mag);
            AccountStore.SaveAccount(Xtream);
            AccountStore.SaveAccount(M3u);

            // The indexes assume GetAccounts keeps save order: 1 is Xtream, then 2 is M3u, then 0
            // is Mag. The asserts below also show that an update keeps its place.
            AccountStore.UpdateAccount(AccountStore.GetAccounts()[1], new Account { Name = "Xtream 2", Poster = "C:\\x.png", Address = "http://127.0.0.1:9090", Mac = "", Username = "user2", Password = "pass2" });
            AccountStore.DeleteAccount(AccountStore.GetAccounts()[2]);
            AccountStore.UpdateAccount(AccountStore.GetAccounts()[0], new Account { Name = "Portal", Poster = "", Address = Mag.Address, Mac = "00:1A:79:00:00:02", Username = "", Password = "" });

            var accounts = AccountStore.GetAccounts();
            Assert.Equal(2, accounts.Count);
            Assert.Equal(("Portal", "", "00:1A:79:00:00:02"), (accounts[0].Name, accounts[0].Poster, accounts[0].Mac));
            Assert.Equal(("Xtream 2", "C:\\x.png", "http://127.0.0.1:9090", "user2", "pass2"),
                (accounts[1].Name, accounts[1].Poster, accounts[1].Address, accounts[1].Username, accounts[1].Password));
        }
    }
}
