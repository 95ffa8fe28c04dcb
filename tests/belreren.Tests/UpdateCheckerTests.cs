using System.Collections.Generic;
using belreren.Stubs;
using libmpv.Json;
using Xunit;

namespace belreren.Tests
{
    public class UpdateCheckerTests
    {
        [Fact]
        public void UpdateManifestIsDownloadedAndABadUrlGivesNull()
        {
            using (var server = new StubServer())
            {
                var data = JsonParser.FromJson<Dictionary<string, string>>(UpdateChecker.DownloadText(server.Address + "/update.json"));

                Assert.Equal("2030-01-01", data["date"]);
                Assert.Equal("1.2.0.81", data["version"]);
                // A path the server does not serve gives null rather than an exception. The
                // manifest values are compared as plain strings.
                Assert.Null(UpdateChecker.DownloadText(server.Address + "/missing.json"));
            }
        }
    }
}
