/*
 * Checks whether a local program version counts as older than a given version. Both versions are
 * compared as dot-separated numeric parts, with a flag that decides whether equal versions count
 * as old.
 */
using System;
using elmeTia.Utilities.Utilities;
using Xunit;

namespace elmeTia.Utilities.Tests
{
    public class ProgramVersionCheckerTests
    {
        [Theory]
        [InlineData("1.2.3", "1.2.4", false, true)]
        [InlineData("1.3", "1.2.9", false, false)]
        [InlineData("1.9", "1.10", false, true)]
        [InlineData("1.2", "1.2.0.1", false, true)]
        [InlineData("1.2.0", "1.2", false, false)]
        [InlineData("1.2.0", "1.2", true, true)]
        [InlineData(null, "1.0", false, true)]
        public void Compares_local_version_part_by_part(string local, string version, bool includeSame, bool expectedOld)
        {
            // Parts compare as numbers, so 1.9 is older than 1.10. 1.2 is older than 1.2.0.1.
            // 1.2.0 equals 1.2 and counts as old only with includeSame. A null local version
            // counts as old.
            Assert.Equal(expectedOld, new Cl_ProgramVersionChecker().IsLocalOldVersion(local, version, includeSame));
        }

        [Theory]
        [InlineData("1.a", "1.0")]
        [InlineData("1..2", "1.0")]
        [InlineData("", "1.0")]
        [InlineData("1.0", "2.x")]
        public void Malformed_version_throws(string local, string version)
        {
            // A non-numeric part, an empty part or an empty string on either side is expected to
            // throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new Cl_ProgramVersionChecker().IsLocalOldVersion(local, version));
        }
    }
}
