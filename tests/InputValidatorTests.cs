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
        Assert.Equal("Pilot51", validator.ValidateCharacters("Pi lot#51"));
    }

    [Fact]
    public void PasswordMustStartWithLetterOrDigit()
    {
        Assert.True(validator.ValidatePasswordInput("a(b).c!"));
        Assert.False(validator.ValidatePasswordInput("!abc"));
        Assert.False(validator.ValidatePasswordInput("ab c"));
        Assert.False(validator.ValidatePasswordInput(string.Empty));
        Assert.Equal(string.Empty, validator.ValidatePasswordCharacters("!"));
        Assert.Equal("Secret(99)", validator.ValidatePasswordCharacters("Sec ret(9#9)"));
    }
}
