/*
 * Drives both settings dialogs through their real controls: a test builds the form, finds controls
 * by name, edits them, presses a button and checks that the values come back on a new form.
 * Internet options are stored in the XML file named by the first startup argument, while taskbar
 * values stay in ProgValue's static fields. That shared static state is why parallel test runs are
 * turned off.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using InternetExplorer;
using win7TaskbarAndStartmenu;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InternetOptionsTests
{
    /// <summary>
    /// Calls CommonWay.BeforeRun with the arguments, the XML path first, before building the form,
    /// just as at program start.
    /// </summary>
    private static Form Open(params string[] args)
    {
        CommonWay.BeforeRun(args);
        Form f = new FrmInternetOptions();
        f.Show();
        return f;
    }

    /// <summary>
    /// Searches nested controls too, and indexing [0] throws when no control has that name.
    /// </summary>
    private static T Ctrl<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }

    [Fact]
    public void SavedValuesComeBackAndMissingFileShowsDefaults()
    {
        string xml = Path.GetTempFileName();
        File.Delete(xml);
        Form f = Open(xml);
        Assert.Equal("about:blank", Ctrl<TextBox>(f, "txtHomePage").Text);
        Assert.False(Ctrl<CheckBox>(f, "chkDeleteHistory").Checked);
        Assert.Equal(20, Ctrl<NumericUpDown>(f, "numHistoryDays").Value);
        Ctrl<TextBox>(f, "txtHomePage").Text = "http://exam.local/";
        Ctrl<CheckBox>(f, "chkDeleteHistory").Checked = true;
        Ctrl<NumericUpDown>(f, "numHistoryDays").Value = 7;
        // Registers the check box's border size as a stored property, so saving and reopening must
        // bring back 3, as the check after the reload confirms.
        CommonWay.SetStruVal(CommonWay.LeafKey + "4", "边框", "chkDeleteHistory", "FlatAppearance.BorderSize", "1");
        Ctrl<CheckBox>(f, "chkDeleteHistory").FlatAppearance.BorderSize = 3;
        f.AcceptButton.PerformClick();
        Assert.Contains("PropValue=\"http://exam.local/\"", File.ReadAllText(xml));

        f = Open(xml);
        Assert.Equal("http://exam.local/", Ctrl<TextBox>(f, "txtHomePage").Text);
        Assert.True(Ctrl<CheckBox>(f, "chkDeleteHistory").Checked);
        Assert.Equal(7, Ctrl<NumericUpDown>(f, "numHistoryDays").Value);
        Assert.Equal(3, Ctrl<CheckBox>(f, "chkDeleteHistory").FlatAppearance.BorderSize);
        f.Close();

        // With "retry" as the second argument the saved file is not shown, and the dialog opens
        // with its defaults again.
        f = Open(xml, "retry");
        Assert.Equal("about:blank", Ctrl<TextBox>(f, "txtHomePage").Text);
        Assert.False(Ctrl<CheckBox>(f, "chkDeleteHistory").Checked);
        f.Close();
    }
}

public class TaskbarAndStartMenuTests
{
    [Fact]
    public void OptionsShowOnControlsAndApplyReadsThemBack()
    {
        ProgValue.SetValue();
        ProgValue.chkLockTaskbar.PropValue = "true";
        ProgValue.comtbloc.PropValue = "底部";
        Form f = new FrmTaskbarAndStartMenu();
        f.Show();
        Assert.True(((CheckBox)f.Controls.Find("chkLockTaskbar", true)[0]).Checked);
        Assert.Equal("底部", f.Controls.Find("comtbloc", true)[0].Text);
        // Each of the 29 public ProgValue fields must have exactly one control with the same name.
        Assert.Equal(29, typeof(ProgValue).GetFields().Count(fi => f.Controls.Find(fi.Name, true).Length == 1));

        ((CheckBox)f.Controls.Find("chkSmallIcon", true)[0]).Checked = true;
        f.Controls.Find("cboSINet", true)[0].Text = "打开";
        ((NumericUpDown)f.Controls.Find("domudOpProNum", true)[0]).Value = 9;
        f.Controls.OfType<Button>().Single(b => b.Text == "应用").PerformClick();
        Assert.Equal("True", ProgValue.chkSmallIcon.PropValue);
        Assert.Equal("打开", ProgValue.cboSINet.PropValue);
        Assert.Equal("9", ProgValue.domudOpProNum.PropValue);
        f.Close();

        // A new form shows the applied values because they live in ProgValue's static fields, not
        // in the closed form.
        f = new FrmTaskbarAndStartMenu();
        f.Show();
        Assert.True(((CheckBox)f.Controls.Find("chkSmallIcon", true)[0]).Checked);
        Assert.Equal("打开", f.Controls.Find("cboSINet", true)[0].Text);
        Assert.Equal("9", f.Controls.Find("domudOpProNum", true)[0].Text);
        f.Close();
    }
}
