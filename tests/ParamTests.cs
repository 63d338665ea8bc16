/*
 * Checks that ParamFile writes its defaults to a new settings file, that it reads an existing
 * file's values over them, and that it writes everything back. IniParam's typed accessors and its
 * numeric and range checks are also tested. Each file test points the application data folder at
 * its own new temporary folder, so no test sees another test's file.
 */
using System;
using System.IO;
using Xunit;

namespace PrisaVel.Tests
{
    public class ParamTests
    {
        /// <summary>Points the application data folder at a new temporary folder and gives the path that ParamFile builds.</summary>
        static string NewSettingsPath(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "prisavel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // On Unix, .NET resolves ApplicationData from XDG_CONFIG_HOME, so the path returned
            // below lands in the new folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + name;
        }

        static ParamFile WithDefaults()
        {
            ParamFile pf = new ParamFile("");
            // Keys are given in lower or mixed case here, but the tests below look them up and
            // find them written in upper case.
            pf.Add("speed", "12", "fast");
            pf.Add(new IniParam("Sound", true, "on or off"));
            return pf;
        }

        [Fact]
        public void DefaultsAreWrittenToANewFileAndAnExistingFilesValuesAreReadOverThem()
        {
            string path = NewSettingsPath("prisavel.ini");
            WithDefaults().ReadParamFile("prisavel.ini");
            // On a missing file the defaults are written in "KEY = value //comment" form, in the
            // order they were added.
            Assert.Equal(new[] { "SPEED = 12 //fast", "SOUND = True //on or off" }, File.ReadAllLines(path));

            // The lower-case key gets a new value and comment, the line without '=' is ignored,
            // and RATE has no comment.
            File.WriteAllText(path, "speed = 30 //faster\nno setting here\nRate = 2.5\n");
            ParamFile pf = WithDefaults();
            pf.ReadParamFile("prisavel.ini");
            Assert.Equal(30, pf["SPEED"].Integer);
            Assert.Equal(2.5, pf["RATE"].Double);
            Assert.True(pf["SOUND"].Bool);
            Assert.Equal("", pf.GetValue("MISSING"));
            pf.PutParamFile();
            // RATE follows the defaults and is written with an empty "//" comment; SPEED keeps the
            // comment it was read with.
            Assert.Equal(new[] { "SPEED = 30 //faster", "SOUND = True //on or off", "RATE = 2.5 //" }, File.ReadAllLines(path));
        }

        [Fact]
        public void AddOfAKeyAlreadyThereThrowsWhileUpdateChangesItInPlace()
        {
            ParamFile pf = WithDefaults();
            IniParam speed = pf["SPEED"];
            // Assert.Throws needs the exact type, so a key that matches apart from case raises a
            // plain Exception.
            Assert.Throws<Exception>(() => pf.Add("Speed", "1", ""));
            pf.Update("speed", "7", "slow");
            // The IniParam fetched before Update sees the new value, so Update changes the
            // existing object rather than replacing it.
            Assert.Equal("7", speed.Value);
            pf.Update("new", false, "");
            Assert.False(pf["NEW"].Bool);
        }

        [Fact]
        public void TypedValuesReadAndWriteTheirText()
        {
            IniParam p = new IniParam("k", "TRUE", "");
            // "TRUE" reads as true, so case does not matter, but "yes" below is not taken as true.
            Assert.True(p.Bool);
            p.Value = "yes";
            Assert.False(p.Bool);
            p.Integer = 42;
            Assert.Equal("42", p.Value);
            Assert.Equal(42f, p.Float);
            p.DateTime = new DateTime(2026, 12, 18, 10, 30, 0);
            Assert.Equal(new DateTime(2026, 12, 18, 10, 30, 0), p.DateTime);
            p.Value = "abc";
            Assert.Throws<FormatException>(() => p.Integer);
        }

        [Fact]
        public void IsNumericAndIsRangeKeepTheirBoundsInclusive()
        {
            Assert.True(IniParam.IsNumeric("-12.5"));
            Assert.False(IniParam.IsNumeric("12a"));
            Assert.True(IniParam.IsRange(10, 1, 10) && IniParam.IsRange(1.0, 1.0, 2.0));
            Assert.False(IniParam.IsRange(11, 1, 10) || IniParam.IsRange(0.5, 1.0, 2.0));
            Assert.True(IniParam.IsRange("2.5", 1.0, 2.5) && IniParam.IsRange("3", 3, 4));
            Assert.False(IniParam.IsRange("2.6", 1.0, 2.5) || IniParam.IsRange("5", 3, 4));
        }
    }
}
