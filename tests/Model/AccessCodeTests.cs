using Xunit;

namespace Tests.Model
{
    public class AccessCodeTests
    {
        // Dashes are dropped and letters raised before the code is checked.
        [Theory]
        [InlineData("abcde-12345", null)]
        [InlineData("ABCDE-1234", "10 digit code expected")]
        [InlineData("ABCDE-1234!", "Invalid code format")]
        public void ACodeIsTenLettersOrDigits(string code, string error)
        {
            var r = AccessCode.AccessCode.IsValid(code);
            Assert.Equal(error, r.IsOk ? null : r.ErrorValue);
        }
    }
}
