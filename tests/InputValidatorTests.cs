using UnityEngine;
using Xunit;

public class InputValidatorTests
{
    private readonly InputValidator validator = new GameObject("Validator").AddComponent<InputValidator>();

    [Fact]
    public void UserNameAllowsLettersDigitsDashAndUnderscoreOnly()
    {
        Assert.True(validator.ValidateInput("Pilot_51-b"));
        Assert.False(validator.ValidateInput("pilot 51"));
        Assert.Equal("Pilot", validator.ValidateCharacters("Pilot!"));
    }

    [Fact]
    public void PasswordMustStartWithLetterOrDigit()
    {
        Assert.True(validator.ValidatePasswordInput("a(b).c!"));
        Assert.False(validator.ValidatePasswordInput("!abc"));
        Assert.False(validator.ValidatePasswordInput("ab c"));
        Assert.Equal(string.Empty, validator.ValidatePasswordCharacters("!"));
    }
}
