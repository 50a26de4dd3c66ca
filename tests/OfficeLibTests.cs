/*
 * Exercises OfficeVarSetting for Word and Excel. InitFile moves files among the template, the
 * working file and the backup, and each Set/Get attribute pair marks a file and later checks that
 * mark.
 */
using System;
using System.IO;
using OfficeLib;
using Question;
using Xunit;

public class OfficeLibTests
{
    /// <summary>
    /// Yields a fresh temporary path with no file behind it.
    /// </summary>
    private static string TempName()
    {
        string name = Path.GetTempFileName();
        File.Delete(name);
        return name;
    }

    [Fact]
    public void InitFileCopiesBetweenTemplateWorkingFileAndBackup()
    {
        OfficeVarSetting ovs = new OfficeVarSetting(QuestionGroupType.QGT_WORD);
        // An empty working path makes InitFile fail.
        Assert.False(ovs.InitFile("", "", true));

        string work = TempName(), backup = TempName();
        Assert.True(ovs.InitFile("", work, true));
        Assert.True(File.Exists(work));

        File.WriteAllText(work, "answer");
        // With false the working file is copied to the backup; with true the backup, when one is
        // given, is copied back, undoing the change.
        Assert.True(ovs.InitFile(backup, work, false));
        Assert.Equal("answer", File.ReadAllText(backup));

        File.WriteAllText(work, "changed");
        Assert.True(ovs.InitFile(backup, work, true));
        Assert.Equal("answer", File.ReadAllText(work));
    }

    [Fact]
    public void WordAttributeIsSetThenChecked()
    {
        OfficeVarSetting ovs = new OfficeVarSetting(QuestionGroupType.QGT_WORD);
        ovs.InitFile("", TempName(), true);
        Assert.False(ovs.GetWordAttribute("A1"));
        ovs.SetWordAttribute("A1");
        ovs.SetWordAttribute("A2");
        Assert.True(ovs.GetWordAttribute("A2"));
        // Setting A2 after A1 leaves only A2 readable.
        Assert.False(ovs.GetWordAttribute("A1"));
    }

    [Fact]
    public void ExcelSheetAttributeIsSetThenChecked()
    {
        OfficeVarSetting ovs = new OfficeVarSetting(QuestionGroupType.QGT_EXCEL);
        ovs.InitFile("", TempName(), true);
        ovs.SetExcelAttribute("Mark");
        Assert.True(ovs.GetExcelAttribute("Mark"));
        Assert.False(ovs.GetExcelAttribute("Other"));
    }
}
