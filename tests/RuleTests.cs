/*
 * Checks three behaviours through shared static state and reflection: prompt lookup and its
 * hasUserDefined flag in SRSReport.GetUserDefined, caption translation by ApplyTranslation12 on a
 * report built by Host.Report, and temp file naming through formEmail's private getUniqueFileName.
 * Each test sets up prompts, a translation file or temp files first, then asserts the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using Xunit;

namespace BrasaTra.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    // The tests share the temp folder, Email.xml and SRSReport's static state: one collection
    // runs them one at a time.
    [Collection("Host")]
    public class RuleTests
    {
        [Fact]
        public void GetUserDefinedTakesTheLongerPromptPrefixAndFlagsAMatch()
        {
            SRSReport.COMPRF.ASS.UserDefinedPrompts.AltValuation1 = "Valuation one";
            SRSReport.COMPRF.ASS.UserDefinedPrompts.AltValuation10 = "Valuation ten";
            SRSReport.COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt = "Rev";
            SRSReport.COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt = "Rel";
            // AltValuation1 is a prefix of AltValuation10, yet the longer prompt name wins. The
            // next line shows the match ignores case.
            Assert.Equal("Valuation ten", SRSReport.GetUserDefined("Text", "AssAltValuation10Caption"));
            Assert.Equal("Valuation one", SRSReport.GetUserDefined("Text", "assaltvaluation1Caption"));
            // This key joins two prompts with a slash, giving "Rev/Rel".
            Assert.Equal("Rev/Rel", SRSReport.GetUserDefined("Text", "ShortRevRelPrompt"));
            // A match leaves the flag true. A key with no prompt, such as Title, returns the given
            // text unchanged and clears the flag.
            Assert.True((bool)Host.Static("hasUserDefined").GetValue(null));
            Assert.Equal("Text", SRSReport.GetUserDefined("Text", "Title"));
            Assert.False((bool)Host.Static("hasUserDefined").GetValue(null));
        }

        [Fact]
        public void TranslationLeavesDataMarkersByHowTheObjectGrows_AndBlanksAndEmptyCaptions()
        {
            // Each line holds a source text and its translation, separated by a tab.
            File.WriteAllText(Path.Combine(Host.Folder, "Translations.tt.txt"), "Total [EUR]\tSumme [EUR]\nPageNumber\tSeite\nOrder\tAuftrag\n");
            SRSReport.LoadSRSTranslations("tt", false);
            // With this prompt empty, apfield2Caption is expected to take the plain translation
            // "Auftrag".
            SRSReport.COMPRF.AP.UserDefinedPrompts.Field2 = "";
            ReportDocument doc = Host.Report("<Section Kind='Detail'><Text Name='Fixed'>Total [EUR]</Text><Text Name='Growing' CanGrow='true'>Total [EUR]</Text>"
                + "<Text Name='Page'>PageNumber</Text><Text Name='Blank'>x</Text><Text Name='apfield2Caption'>Order</Text><Text Name='NoTransOrder'>Order</Text></Section>");
            // Whitespace-only text, line break included, is expected to come out empty.
            Host.Texts(doc)["Blank"].Text = " \r\n ";
            SRSReport.ApplyTranslation12(ref doc);
            Dictionary<string, TextObject> texts = Host.Texts(doc);
            // Only the growing object gets the bracketed text translated. PageNumber and the
            // NoTrans-named object keep their text.
            Assert.Equal(
                new[] { "Total [EUR]", "Summe [EUR]", "PageNumber", "", "Auftrag", "Order" },
                new[] { "Fixed", "Growing", "Page", "Blank", "apfield2Caption", "NoTransOrder" }.Select(name => texts[name].Text));
        }

        [Fact]
        public void UniqueFileNamesNumberPastARecentFileAndReuseAStaleOne()
        {
            string first = Path.Combine(Host.Temp, "RULE_ShowAddressBook_001.xml");
            // Starts from a state where the _001 name is free.
            File.Delete(first);
            using (formEmail dialog = new formEmail())
            {
                Func<string, string> uniqueName = user => (string)Host.Call(dialog, "getUniqueFileName", user, "ShowAddressBook");
                Assert.Equal(first, uniqueName("RULE"));
                File.WriteAllText(first, "");
                Assert.Equal(Path.Combine(Host.Temp, "RULE_ShowAddressBook_002.xml"), uniqueName("RULE"));
                // Mono gives a file's last write as its creation time.
                File.SetLastWriteTime(first, DateTime.Now.AddDays(-2));
                // A file that is two days old is deleted, and its name is handed out again.
                Assert.Equal(first, uniqueName("RULE"));
                Assert.False(File.Exists(first));
                // An empty user name drops the prefix and its underscore.
                Assert.StartsWith(Path.Combine(Host.Temp, "ShowAddressBook_0"), uniqueName(""));
            }
        }
    }
}
