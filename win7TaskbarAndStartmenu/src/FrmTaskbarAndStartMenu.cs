/*
 * Builds the taskbar and Start menu dialog from ProgValue by reflection, with one control per
 * public static field named after that field, so ProgValue can fill and read the controls by name.
 * Values go into the controls on load and back into ProgValue on OK or Apply.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace win7TaskbarAndStartmenu
{
    /// <summary>
    /// 任务栏和「开始」菜单属性：每个 ProgValue 字段一个同名控件
    /// </summary>
    public class FrmTaskbarAndStartMenu : Form
    {
        public FrmTaskbarAndStartMenu()
        {
            Text = "任务栏和「开始」菜单属性";
            ClientSize = new System.Drawing.Size(560, 560);
            TabControl tab = new TabControl { Name = "tabMain", Width = 540, Height = 500, Left = 10, Top = 10 };
            TabPage page = new TabPage("任务栏");
            tab.TabPages.Add(page);
            int top = 10;
            foreach (FieldInfo f in typeof(ProgValue).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Fields from compowerbtn onward go on a second tab page, and the row position
                // restarts.
                if (f.Name == "compowerbtn")
                {
                    page = new TabPage("「开始」菜单");
                    tab.TabPages.Add(page);
                    top = 10;
                }
                ProgValue.struVal v = (ProgValue.struVal)f.GetValue(null);
                Control c;
                // A PropName of Checked gives a check box carrying its own description; other
                // fields get a label on the left and an input on the right.
                if (v.PropName == "Checked")
                    c = new CheckBox { Text = v.Description, Width = 500 };
                else
                {
                    page.Controls.Add(new Label { Text = v.Description, Left = 10, Top = top + 3, Width = 360 });
                    // The domud prefix picks a NumericUpDown; everything else gets a ComboBox.
                    c = f.Name.StartsWith("domud") ? (Control)new NumericUpDown() : new ComboBox();
                    c.Left = 380;
                }
                c.Name = f.Name;
                c.Top = top;
                // Only check boxes still have Left 0 at this point.
                if (c.Left == 0) c.Left = 10;
                page.Controls.Add(c);
                top += 30;
            }
            Controls.Add(tab);
            Button btnOK = AddButton("确定", 280), btnCancel = AddButton("取消", 370), btnApply = AddButton("应用", 460);
            // OK stores the values and closes, Apply only stores, and Cancel closes without
            // storing.
            btnOK.Click += (s, e) => { ProgValue.SetStaticValue(this); Close(); };
            btnApply.Click += (s, e) => ProgValue.SetStaticValue(this);
            btnCancel.Click += (s, e) => Close();
        }

        private Button AddButton(string text, int left)
        {
            Button btn = new Button { Text = text, Left = left, Top = 520 };
            Controls.Add(btn);
            return btn;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Fills the controls from ProgValue before the Load event is raised.
            ProgValue.SetCtrlValue(this);
            base.OnLoad(e);
        }
    }
}
