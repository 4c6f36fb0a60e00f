using Infrastructure;
using Xunit;

namespace Galtenix.Tests.Infrastructure
{
    // A new password (change-password dialogs, the log-in's check of the current one) must be
    // long enough, free of spaces and non-ASCII characters, and mix three kinds of characters.
    public class PasswordCheckTests
    {
        [Theory]
        [InlineData("abcD12", true)]
        [InlineData("abc-12", true)]
        [InlineData("abcdef", false)]
        [InlineData("abcD1", false)]
        [InlineData("abc D12", false)]
        [InlineData("abcDæ12", false)]
        [InlineData("ABCDEF12", false)]
        public void A_password_is_strong_with_six_ASCII_characters_of_three_kinds_and_no_space(string password, bool strong)
        {
            Assert.Equal(strong, new PasswordCheck().IsStrongPassword(password));
        }
    }
}
