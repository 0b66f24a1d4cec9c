/*
 * Tests of the label editor parts that run without WPF: the dynamic data the server hands in for
 * fields and tables, a table definition through the label file's serializer, and the interface
 * texts in both languages, those the main window names included.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using Lanbero.LabelEditor.Code;
using Lanbero.LabelEditor.Resources.Languages;
using Lanbero.LabelEditor.Viewmodel;
using WPFLocalizeExtension.Engine;
using Xunit;

/// <summary>
/// Holds no state of its own; the interface-text test changes the shared LocalizeDictionary culture
/// and puts it back in its finally block.
/// </summary>
public class LabelEditorTests
{
    /// <summary>
    /// Answers in the server's place with a list of strings for a property name, ignoring the
    /// medium. The name is lower-cased before matching, so "StudyDescription" from an item hits
    /// "studydescription". Any unknown name gives an empty list, never null.
    /// </summary>
    private static List<string> ServerResolver(object medium, string name)
    {
        switch (name.ToLower())
        {
            case "patientsname": return new List<string> { "Doe^John" };
            case "studydescription": return new List<string> { "CT Thorax", "MR Head" };
            // Six cells, which fill a two-column table with exactly three rows.
            case "studiestable": return new List<string> { "CT Thorax", "01.02.2020", "MR Head", "03.04.2020", "XA", "05.06.2020" };
            // Four cells: with three columns they fill one row and one cell of the next, which
            // leaves two cells to pad.
            case "patientstable": return new List<string> { "Doe^John", "01.01.1970", "42", "Roe^Jane" };
            default: return new List<string>();
        }
    }

    [Fact]
    public void DynamicField_TakesTheServersValues_OneALine_OrKeepsItsTextInTheEditor()
    {
        PropertyItem field = new PropertyItem { PropertyName = "StudyDescription", Description = "Study description" };

        // The two values come back joined by Environment.NewLine, one per line.
        Assert.Equal("CT Thorax" + System.Environment.NewLine + "MR Head", field.ResolveText(ServerResolver, new object()));
        // A name the resolver does not know gives an empty list, and that resolves to an empty
        // string rather than to the item's own text.
        Assert.Equal("", new PropertyItem { PropertyName = "Fax" }.ResolveText(ServerResolver, null));
        // Without a resolver ResolveText returns null instead of any text.
        Assert.Null(field.ResolveText(null, null));
    }

    [Fact]
    public void DynamicTable_FillsRowsFromTheServersCells_PaddingTheLastRow()
    {
        // The two example texts set here are replaced by the resolved cells.
        PropertyTableItem studies = new PropertyTableItem { PropertyName = "StudiesTable", Columns = 2, ContentTexts = new List<string> { "Study", "Date" } };
        PropertyTableItem patients = new PropertyTableItem { PropertyName = "PatientsTable", Columns = 3 };

        // ResolveContent returns the row count: 6 cells over 2 columns give 3 rows.
        Assert.Equal(3, studies.ResolveContent(ServerResolver, null));
        Assert.Equal(new[] { "CT Thorax", "01.02.2020", "MR Head", "03.04.2020", "XA", "05.06.2020" }, studies.ContentTexts);
        // 4 cells over 3 columns round up to 2 rows, so the last row is padded with two empty
        // strings to 6 cells, as the next assertion shows.
        Assert.Equal(2, patients.ResolveContent(ServerResolver, null));
        Assert.Equal(new[] { "Doe^John", "01.01.1970", "42", "Roe^Jane", "", "" }, patients.ContentTexts);

        PropertyTableItem example = new PropertyTableItem { PropertyName = "StudiesTable", Columns = 2, ContentTexts = new List<string> { "Study", "Date" } };
        // Without a resolver the result is -1, and ContentTexts keeps the example texts untouched.
        Assert.Equal(-1, example.ResolveContent(null, null));
        Assert.Equal(new[] { "Study", "Date" }, example.ContentTexts);
    }

    [Fact]
    public void TableDefinition_KeepsColumnsTitlesAndWidthsThroughTheLabelFileSerializer()
    {
        PropertyTableItem table = new PropertyTableItem { PropertyName = "SeriesTable", Columns = 2, Titles = new[] { "Series", "Date" }, IsUsed = true };
        table.ContentTexts.Add("Series description");
        // The widths go in as strings through SerializableColumnDefinitions and are read back
        // through ColumnDefinitions, so both sides of that mapping are covered.
        table.SerializableColumnDefinitions = new[] { "Auto", "2*" };

        DataContractSerializer serializer = new DataContractSerializer(typeof(PropertyTableItem));
        MemoryStream stream = new MemoryStream();
        serializer.WriteObject(stream, table);
        // The stream is rewound to 0 after writing; otherwise ReadObject would start at the end of
        // the written data.
        stream.Position = 0;
        PropertyTableItem read = (PropertyTableItem)serializer.ReadObject(stream);

        Assert.Equal("SeriesTable", read.PropertyName);
        Assert.Equal(2, read.Columns);
        Assert.Equal(new[] { "Series", "Date" }, read.Titles);
        Assert.Equal(new[] { "Auto", "2*" }, read.ColumnDefinitions);
        Assert.Equal(new[] { "Series description" }, read.ContentTexts);
        Assert.True(read.IsUsed);
    }

    [Fact]
    public void InterfaceTexts_FollowTheChosenLanguage()
    {
        // LocalizeDictionary.Instance is one shared object, so its culture is saved here and
        // restored in finally even when an assertion fails.
        CultureInfo before = LocalizeDictionary.Instance.Culture;
        try
        {
            // CreateSpecificCulture turns the neutral "de" into a specific culture such as de-DE.
            LocalizeDictionary.Instance.Culture = CultureInfo.CreateSpecificCulture("de");
            Assert.Equal("Änderungen speichern", Globalization.GetLocalizedString("MainWindowSaveChangesTitle"));
            LocalizeDictionary.Instance.Culture = CultureInfo.CreateSpecificCulture("en");
            Assert.Equal("Save changes", Globalization.GetLocalizedString("MainWindowSaveChangesTitle"));
            // An unknown key gives null, not the key itself and not an empty string.
            Assert.Null(Globalization.GetLocalizedString("NoSuchKey"));
        }
        finally
        {
            LocalizeDictionary.Instance.Culture = before;
        }
    }

    [Fact]
    public void MainWindow_NamesOnlyTextsEachLanguagesTranslationsHold()
    {
        // MainWindow.xaml is read from the test output folder, so it has to be copied there with
        // the build.
        string xaml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MainWindow.xaml"));
        // Collects the key of each "code:ResourceString Key" use in the XAML; \w+ stops at the
        // first non-word character, such as a closing brace or a comma.
        List<string> keys = Regex.Matches(xaml, @"code:ResourceString (\w+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();

        // Two keys known to be in the window show that the pattern matched at all; with no keys
        // the loop below would pass without checking anything.
        Assert.Contains("MainWindowMenuItemFile", keys);
        Assert.Contains("PropertyToolBarStatTextTextColor", keys);
        // Each language's own resource (Translations.resx, Translations.de.resx), without the fall-back to English.
        foreach (string language in new[] { "", "de" })
        {
            // The empty name gives the invariant culture, which reads the neutral resource; the
            // arguments true and false load the set if needed and keep parent cultures out of the
            // lookup.
            ResourceSet texts = Translations.ResourceManager.GetResourceSet(CultureInfo.GetCultureInfo(language), true, false);
            // Every missing or empty key is listed with its language, e.g. "de:
            // MainWindowMenuItemFile", so one failure shows all the gaps at once.
            Assert.Empty(keys.Where(key => string.IsNullOrEmpty(texts.GetString(key))).Select(key => language + ": " + key));
        }
    }
}
