using Assets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The menu's own jobs, played through the host's Menu scene: the settings and the small UI parts.
public class MenuTests
{
    [Fact]
    public void SettingsChangeQualityAntiAliasingAndVolumeAndShowTheCredits()
    {
        Game.StartMenu();
        Program.Click("SettingsButton");
        Program.Set("QualityDropdown Low");
        int low = QualitySettings.GetQualityLevel();
        Assert.Equal("Low", QualitySettings.names[low]);
        Program.Click("QualityLeft");
        Assert.Equal(low - 1, QualitySettings.GetQualityLevel());

        int antiAliasing = PersistentData.AntiAliasing;
        Program.Click("AARight");
        Assert.Equal(antiAliasing + 1, PersistentData.AntiAliasing);

        Program.Set("VsyncToggle on");
        Assert.Equal(1, QualitySettings.vSyncCount);

        Program.Set("MasterVolumeSlider 0.25");
        Assert.Equal(0.25f, PersistentData.VolumeLevel);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("VolumeLevel"));

        Program.Click("CreditsButton");
        Assert.Contains("FinalPilot.51.8g", Game.Find<TMP_Text>("CreditsText").text);
        Program.Click("CreditsCloseButton");
        Program.Click("SettingsBackButton");
        Assert.Null(GameObject.Find("SettingsPanel"));
    }

    [Fact]
    public void TabTooltipsPlaceholdersAndFlashingText()
    {
        Game.StartMenu();
        Program.Click("Login");
        Program.Click("LoginUsernameField");
        Program.Key("Tab");
        Assert.Equal("LoginPasswordField", EventSystem.current.currentSelectedGameObject.name);
        Program.Key("LeftShift+Tab");
        Assert.Equal("LoginUsernameField", EventSystem.current.currentSelectedGameObject.name);

        // the placeholder goes while the field is edited and comes back when it is left empty
        TMP_Text placeholder = GameObject.Find("LoginPasswordField/Placeholder").GetComponent<TMP_Text>();
        Program.Type("LoginPasswordField Secret1");
        Assert.Equal(string.Empty, placeholder.text);
        Program.Type("LoginPasswordField");
        Assert.Equal("Password", placeholder.text);

        // the pointer over Buy Klinks shows its tooltip, and leaving it hides it; the power button opens its own
        Program.Click("BuyKlinksButton");
        Assert.NotNull(GameObject.Find("BuyKlinksTooltip"));
        Program.Click("PowerButton");
        Assert.Null(GameObject.Find("BuyKlinksTooltip"));
        Assert.NotNull(GameObject.Find("PowerTooltip"));

        // the leaderboard's sign-up prompt flashes between its colours
        Program.Click("CancelExitButton");
        Program.Click("LeaderboardButton");
        TMP_Text signup = Game.Find<TMP_Text>("SignupText");
        Color before = signup.color;
        Host.Run(1f);
        Assert.NotEqual(before, signup.color);
    }
}
