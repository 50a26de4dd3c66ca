/*
 * Builds a small settings dialog with a home-page text box, a delete-history check box and a
 * history-days spinner. OnLoad registers one CommonWay entry per control, keyed by the control's
 * Name and the property to fill, each with a default value. It reads the XML store unless IsRetry
 * is set, then copies the stored values into the controls. OK and Apply copy the control values
 * back and save them; Cancel closes without saving.
 */
using System;
using System.Windows.Forms;

namespace InternetExplorer
{
    /// <summary>
    /// Internet 选项 - 常规
    /// </summary>
    public class FrmInternetOptions : Form
    {
        public FrmInternetOptions()
        {
            Text = "Internet 选项";
            ClientSize = new System.Drawing.Size(400, 170);
            // Each control's Name must match the name passed to SetStruVal in OnLoad, so renaming
            // one breaks the link between the two.
            AddRow("主页", new TextBox { Name = "txtHomePage", Width = 250 }, 10);
            AddRow("退出时删除浏览历史记录", new CheckBox { Name = "chkDeleteHistory" }, 40);
            AddRow("网页保存在历史记录中的天数", new NumericUpDown { Name = "numHistoryDays", Maximum = 999 }, 70);
            // The three buttons share the row at Top 130 and sit 90 pixels apart, starting at left
            // 80.
            Button btnOK = AddButton("确定", 80), btnCancel = AddButton("取消", 170), btnApply = AddButton("应用", 260);
            // OK applies the changes before closing, so it always saves and Cancel never does.
            btnOK.Click += (s, e) => { Apply(); Close(); };
            btnApply.Click += (s, e) => Apply();
            btnCancel.Click += (s, e) => Close();
            // AcceptButton and CancelButton make Enter act as OK and Esc act as Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void AddRow(string description, Control ctrl, int top)
        {
            // The label is set 3 pixels lower than its control so that the text lines up with the
            // control's contents at left 140.
            Controls.Add(new Label { Text = description, Left = 10, Top = top + 3, Width = 130 });
            ctrl.Left = 140;
            ctrl.Top = top;
            Controls.Add(ctrl);
        }

        private Button AddButton(string text, int left)
        {
            Button btn = new Button { Text = text, Left = left, Top = 130 };
            Controls.Add(btn);
            return btn;
        }

        protected override void OnLoad(EventArgs e)
        {
            CommonWay.SetStruVal(CommonWay.LeafKey + "1", "主页", "txtHomePage", "Text", "about:blank");
            CommonWay.SetStruVal(CommonWay.LeafKey + "2", "退出时删除浏览历史记录", "chkDeleteHistory", "Checked", "False");
            CommonWay.SetStruVal(CommonWay.LeafKey + "3", "网页保存在历史记录中的天数", "numHistoryDays", "Value", "20");
            // The defaults registered above stay in place when IsRetry is set, because the stored
            // values are not reloaded.
            if (!CommonWay.IsRetry) CommonWay.GetFromXml();
            CommonWay.NuclearConvert(this, CommonWay.ConvertWay.StruToCtrl);
            // base.OnLoad runs last, so any Load handlers already see the filled-in controls.
            base.OnLoad(e);
        }

        private void Apply()
        {
            CommonWay.NuclearConvert(this, CommonWay.ConvertWay.CtrlToStru);
            CommonWay.SaveToXml();
        }
    }
}
