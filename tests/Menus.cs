using System;
using System.IO;
using UnityEngine;
using Xunit;

public class Menus : Play
{
    [Fact]
    public void SettingsScreenChangesEachSetting()
    {
        Menu();
        Click("Beginner");
        Click("Rounded");
        // The slider stub maps the clicked fraction of its width onto its range, so a click
        // halfway across gives the midpoint, 0.5 here.
        Click(c => c.kind == "HorizontalSlider");
        Click("Relax Mode");
        Click("Time Attack");
        Click("Show Instructions");
        Click(c => c.skin == "flag Spanish");
        Assert.Equal(0, GUISettingss.selectionLevel);
        Assert.Equal(2, GUISettingss.selectionFont);
        Assert.Equal(0.5f, GUISettingss.volumeFX, 2);
        Assert.True(GUISettingss.relaxMode && GUISettingss.timeAttack && GUISettingss.showInstructions);
        // Spanish is the sixth language, index 5, in the order English, French, German, Italian,
        // Portuguese, Spanish.
        Assert.Equal(5, GUISettingss.selectionLanguage);
        // The chosen cell of the difficulty SelectionGrid is drawn with the state "selected".
        Assert.Contains(GUI.Controls, c => c.text == "Beginner" && c.state == "selected");
    }

    [Fact]
    public void LanguagePacksAreSavedLoadedAndReloadedOnAFlag()
    {
        Menu();
        Assert.All(LanguageManager.langNames, n => Assert.True(File.Exists(LangsPath + "/" + n + ".txt")));
        Assert.True(Shows("Difficulty"));
        Click(c => c.skin == "flag German");
        // A short wait lets the pack of the new language finish loading before its texts are
        // checked.
        Player.Command("wait 0.1");
        Assert.True(Shows("Schwierigkeit"));
        Assert.True(Shows("Lautstärke Musik"));
        // A key with no text is given back as it stands.
        Assert.Equal("no such key", LanguageManager.GetText("no such key"));
    }

    [Fact]
    public void NewerLanguagePackIsDownloadedSavedAndLoaded()
    {
        Menu();
        // The served file lies in a folder named after the host, since the WWW stub keeps the host
        // as the first part of the path.
        var served = File.ReadAllText(Path.Combine(Player.Root, "stubs/servers/www.wordgame-languages.example/Neven/Languages/version.txt"));
        Assert.Equal(served, GUISettingss.langsVersions);
        Assert.Equal(served, File.ReadAllText(LangsPath + "/version.txt"));
        Assert.Contains("How to play (updated)", File.ReadAllText(LangsPath + "/English.txt"));
        Assert.True(Shows("Get the New Version"));
        // Older versions are written locally, so the next Menu() downloads the packs again and the
        // local list ends up equal to the served one.
        File.WriteAllText(LangsPath + "/version.txt", "English,1\nFrench,1\nGerman,1\nItalian,1\nPortuguese,1\nSpanish,1\n");
        Menu();
        Assert.Equal(served, File.ReadAllText(LangsPath + "/version.txt"));
    }

    [Fact]
    public void LanguagePackThatIsNotNewerIsKept()
    {
        Directory.CreateDirectory(LangsPath);
        // English 3 here is newer than the served English 2, so the local pack is kept and no
        // "(updated)" text arrives.
        File.WriteAllText(LangsPath + "/version.txt", "English,3\nFrench,1\nGerman,1\nItalian,1\nPortuguese,1\nSpanish,1");
        Menu();
        Assert.DoesNotContain("(updated)", File.ReadAllText(LangsPath + "/English.txt"));
        Assert.True(Shows("Download New Version"));
        Assert.StartsWith("English,2", GUISettingss.langsVersions);
    }

    [Fact]
    public void NewVersionNoticeOpensTheLinuxDownload()
    {
        var opened = Path.GetTempFileName();
        // OPENED_LOG names a file where each opened address is written as "xdg-open: " followed by
        // the address.
        Environment.SetEnvironmentVariable("OPENED_LOG", opened);
        Menu();
        Assert.Equal(2, PlayIntroSound.publmayorversion);
        Click("Get the New Version");
        Assert.Equal("xdg-open: https://downloads.wordgame.example/Neven/downloads/Linux/Neven.zip\n", File.ReadAllText(opened));
    }

    [Fact]
    public void AnalyticsSendsTheStartEventAndTheDeviceReport()
    {
        Menu();
        lock (Server.Printed)
        {
            // Reading Server.Printed under a lock on the list, as the coin test does too.
            Assert.Contains(Server.Printed, l => l.StartsWith("stats server: /analytik/___analytik.php?data=[\"event\",\"Start Game\","));
            Assert.Contains(Server.Printed, l => l.StartsWith("stats server: /analytik/report.php?data=[\"devicetype\",\"Desktop\",") && l.Contains("\"deviceid\",\"" + SystemInfo.deviceUniqueIdentifier + "\""));
        }
    }
}
