/*
 * Checks SymanticVersion's validity rule and its comparison operators, which must compare major,
 * minor and patch as numbers.
 */
using Torrotec.Framework;
using Xunit;

namespace Game.Tests.Framework
{
    // The database version check (MigrationManager.NeedMigrate) rests on this parsing and order.
    public class SymanticVersionTests
    {
        [Theory]
        [InlineData("1.0.2", true)]
        [InlineData("1.2", false)]
        public void ValidOnlyWithThreeNumericParts(string version, bool valid)
        {
            Assert.Equal(valid, SymanticVersion.IsValid(version));
        }

        [Fact]
        public void OrdersByMajorThenMinorThenPatchNumerically()
        {
            // As text "1.10.0" would sort before "1.9.5"; only a numeric compare of 10 against 9
            // puts it after.
            Assert.True(new SymanticVersion("1.10.0") > new SymanticVersion("1.9.5"));
            Assert.True(new SymanticVersion("2.0.0") > new SymanticVersion("1.99.99"));
            Assert.False(new SymanticVersion("1.0.2") > new SymanticVersion("1.0.2"));
            Assert.True(new SymanticVersion("1.0.2") >= new SymanticVersion("1.0.2"));
            Assert.True(new SymanticVersion("1.0.1") < new SymanticVersion("1.0.2"));
        }
    }
}
