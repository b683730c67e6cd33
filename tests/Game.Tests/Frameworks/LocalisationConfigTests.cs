/*
 * Tests the localisation and configuration services and the XML helpers. Two tests read the locale
 * and string tables and the app configuration shipped with the game. One writes its own tables
 * under the per-test data folder and points EngineHost.ResourcesRoot there before asking for
 * LocalisationService.Instance. The last writes values with XmlExtensions under a German culture
 * and reads them back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PriveTec.Collections;
using PriveTec.Configuration;
using PriveTec.Configuration.Externals;
using PriveTec.Configuration.Services;
using PriveTec.Localisation;
using PriveTec.Localisation.Services;
using PriveTec.UI;
using UnityEngine;
using Xunit;

public class LocalisationConfigTests : EngineTest
{
    [Fact]
    public void LocalisationReadsShippedLocalesAndStringsAndSetLangChangesTheLocale()
    {
        LocalisationService service = LocalisationService.Instance;
        LocaleDefinition changed = null;
        // The handler keeps the locale passed with the change, so the test can compare it with
        // CurrentLocale.
        service.LocaleChanged += locale => changed = locale;
        Assert.Equal(new[] { "EN", "FR" }, service.SupportedLocales.Select(l => l.UniqueIdentifier));
        Assert.Equal("EN", service.CurrentLocale.UniqueIdentifier);
        Assert.Equal("Credits", service.GetText("U_STR_CREDITS"));

        // set_lang runs through the console's static ExecuteCommand without any UI. It raises
        // LocaleChanged, and GetText returns French text afterwards.
        ConsoleView.ExecuteCommand("set_lang", "FR");

        Assert.Same(service.CurrentLocale, changed);
        Assert.Equal("FR", changed.UniqueIdentifier);
        Assert.Equal("Crédits", service.GetText("U_STR_CREDITS"));
    }

    [Fact]
    public void GetTextFallsBackToTheFirstLocaleThenToTheKeyAndSetLangRefusesUnknownLocales()
    {
        string dir = Path.Combine(Application.persistentDataPath, "Resources", "Data", "Localisation");
        Directory.CreateDirectory(dir);
        // EN is listed first. The fallback assertions below rely on the first locale being EN.
        File.WriteAllText(Path.Combine(dir, "Locales.xml"), "<Items>" +
            "<Item><UniqueIdentifier>EN</UniqueIdentifier><SystemLanguage>English</SystemLanguage><LanguageString>English</LanguageString><Locales>en-GB</Locales></Item>" +
            "<Item><UniqueIdentifier>FR</UniqueIdentifier><SystemLanguage>French</SystemLanguage><LanguageString>French</LanguageString><Locales>fr-FR</Locales></Item></Items>");
        // Both has text in both locales, EnglishOnly has an empty FR entry, and FrenchOnly has no
        // EN entry.
        File.WriteAllText(Path.Combine(dir, "Strings.xml"), "<Items>" +
            "<Item Key=\"Both\"><Locale Key=\"EN\">Play</Locale><Locale Key=\"FR\">Jouer</Locale></Item>" +
            "<Item Key=\"EnglishOnly\"><Locale Key=\"EN\">Back</Locale><Locale Key=\"FR\"></Locale></Item>" +
            "<Item Key=\"FrenchOnly\"><Locale Key=\"FR\">Suivant</Locale></Item></Items>");
        EngineHost.ResourcesRoot = Path.Combine(Application.persistentDataPath, "Resources");
        LocalisationService service = LocalisationService.Instance;
        int changes = 0;
        service.LocaleChanged += locale => changes++;

        // With EN current, FrenchOnly has no English text, so GetText returns the key itself.
        Assert.Equal("FrenchOnly", service.GetText("FrenchOnly"));
        // "fr" is refused because it matches no UniqueIdentifier exactly, and an error is logged.
        // The first "FR" changes the locale, and the second raises no event because FR is already
        // current, so the count is 1.
        ConsoleView.ExecuteCommand("set_lang", "fr");
        ConsoleView.ExecuteCommand("set_lang", "FR");
        ConsoleView.ExecuteCommand("set_lang", "FR");

        Assert.Equal(1, changes);
        Assert.Contains("[Error] 'fr' is not a recognised locale.", EngineHost.Log);
        Assert.Equal("Jouer", service.GetText("Both"));
        // EnglishOnly's FR text is empty, so GetText falls back to EN's "Back". A key missing from
        // the table comes back as itself.
        Assert.Equal("Back", service.GetText("EnglishOnly"));
        Assert.Equal("Missing", service.GetText("Missing"));
    }

    [Fact]
    public void ConfigurationServiceReadsShippedAppConfigAndExternals()
    {
        // These values come from the configuration shipped with the game, so the test breaks if
        // that file changes.
        AppConfiguration config = ConfigurationService.Instance.Configuration;
        ExternalsConfiguration externals = config.GetExternalsConfiguration();

        Assert.Equal("com.example.game", config.BundleId);
        Assert.Equal("GooglePlay", config.AppStore);
        Assert.True(externals.SWRVE.Enabled);
        Assert.True(externals.Facebook.Enabled);
        Assert.False(externals.AppsFlyer.Enabled);
        // The SWRVE Google GameID is an empty string rather than null.
        Assert.Equal("", externals.SWRVE.Google.GameID);
        // Loading the configuration writes the BundleId to the log.
        Assert.Contains(EngineHost.Log, line => line.Contains(" - BundleId: com.example.game"));
    }

    [Fact]
    public void XmlExtensionsReadBackWhatTheyWroteInAnyCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes 1.5 as "1,5". Writing and reading under this culture shows whether the
        // helpers depend on the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StringBuilder xml = new StringBuilder();
            DataStore meta = new DataStore();
            meta["App.AppStore"] = "GooglePlay";
            using (XmlWriter writer = XmlWriter.Create(xml, XmlExtensions.WriterSettings))
            {
                writer.WriteElement("Save", () =>
                {
                    writer.WriteElement("Name", "Ranger");
                    writer.WriteElement("Level", 12);
                    writer.WriteElement("Speed", 1.5f);
                    writer.WriteElement("Unlocked", true);
                    // The date is written with a 17:30 time, but ReadDate is expected to return
                    // the date alone, at midnight.
                    writer.WriteElement("Date", new DateTime(2016, 3, 9, 17, 30, 0));
                    writer.WriteMeta(meta);
                });
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString()), XmlExtensions.ReaderSettings))
            {
                reader.ReadStartElement("Save");
                Assert.Equal("Ranger", reader.ReadElement("Name"));
                Assert.Equal(12, reader.ReadInt32("Level"));
                Assert.Equal(1.5f, reader.ReadSingle("Speed"));
                Assert.True(reader.ReadBoolean("Unlocked"));
                Assert.Equal(new DateTime(2016, 3, 9), reader.ReadDate("Date"));
                // Meta entries written inside Save are read back into an empty DataStore under the
                // same key.
                Assert.Equal("GooglePlay", reader.ReadMeta(new DataStore())["App.AppStore"]);
                reader.ReadEndElement();
            }
        }
        finally
        {
            // The original culture is restored even if an assertion fails, so later tests in the
            // run are not affected.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
