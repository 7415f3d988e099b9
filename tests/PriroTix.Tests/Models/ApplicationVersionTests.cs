/*
 * Checks ApplicationVersion parsing, printing and comparison, against other versions and against
 * null, and how VersionCompatibility reads and writes versions as JSON.
 */
using Newtonsoft.Json;
using Peltebex.NornenorSettings.Models;
using Xunit;

namespace PriroTix.Tests.Models
{
    public class ApplicationVersionTests
    {
        [Fact]
        public void VersionsAreParsedAndCompared()
        {
            var app = new ApplicationVersion(3, 4, 1, 57);
            Assert.True(ApplicationVersion.TryParse("3.5", out var current));
            // ToString prints only the parts that were parsed, so "3.5" stays two parts while the
            // four-part constructor prints all four.
            Assert.Equal("3.5", current.ToString());
            Assert.Equal("3.4.1.57", app.ToString());

            Assert.True(app < current);
            Assert.True(app >= new ApplicationVersion(3, 4, 1, 57));
            // Against null a version counts as not lower, so < gives false and >= gives true.
            Assert.False(app < null);
            Assert.True(app >= null);

            Assert.False(ApplicationVersion.TryParse("3.x.1", out var bad));
            Assert.Null(bad);

            var compatibility = JsonConvert.DeserializeObject<VersionCompatibility>("{\"CurrentVersion\":\"3.5.0\",\"MinimumVersion\":\"three\"}");
            Assert.Equal("3.5.0", compatibility.CurrentVersion.ToString());
            // A version that can't be parsed comes out of JSON as null, and the rest of the object
            // is still read.
            Assert.Null(compatibility.MinimumVersion);
            Assert.Contains("\"CurrentVersion\":\"3.5.0\"", JsonConvert.SerializeObject(compatibility));
        }
    }
}
