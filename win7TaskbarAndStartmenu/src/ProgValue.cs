/*
 * Keeps one settings record per form control in public static fields and copies values between
 * those records and the controls by reflection. SetValue fills each record with its defaults.
 * SetCtrlValue then walks a control tree and writes each record's PropValue into the control with
 * the same name. SetStaticValue walks the tree the other way and reads each control's current
 * property back into PropValue as a string. Matching compares only a control's Name with a field
 * name, so a control with no same-named field is passed over, and both walks recurse into every
 * nested container.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
namespace win7TaskbarAndStartmenu
{
    static class ProgValue
    {
        /// <summary>
        /// Each field's name doubles as the Name of the control it drives, and the walks match the
        /// two with a case-sensitive string comparison. Until SetValue runs, every field is a
        /// default struct whose strings are null.
        /// </summary>
        public static struVal chkLockTaskbar;
        public static struVal chkHidenTaskbar;
        public static struVal chkSmallIcon;
        public static struVal comtbloc;
        public static struVal comtbbtn;
        public static struVal chkAeroDesk;
        public static struVal chkApplication;
        public static struVal chkProject;
        public static struVal chkAddress;
        public static struVal chkLink;
        public static struVal chk360UDisk;
        public static struVal chkInput;
        public static struVal chkDesktop;
        public static struVal domudOpProNum;
        public static struVal domudUseProNum;
        public static struVal compowerbtn;
        public static struVal cboMIWindowsTask;
        public static struVal cboMIAutio;
        public static struVal cboMINet;
        public static struVal cboMIControlManage;
        public static struVal cboMITencentQQ;
        public static struVal cboMIExplorer;
        public static struVal cboMIBkyService;
        public static struVal chkIconMes;
        public static struVal cboSILock;
        public static struVal cboSIAutio;
        public static struVal cboSINet;
        public static struVal cboSIPower;
        public static struVal cboSIControlManage;
        /// <summary>
        /// One setting: a label, a control name, the property to read or write (Checked or Text in
        /// SetValue), and that property's value kept as text whatever the property's real type.
        /// </summary>
        public struct struVal
        {
            public string Description;
            public string CtrlName;
            public string PropName;
            /// <summary>
            /// Kept as text so both walks can treat every property alike: SetCtrlValue converts it
            /// to the property's type, and SetStaticValue fills it from ToString().
            /// </summary>
            public string PropValue;
        }
        /// <summary>
        /// Pushes stored values into the controls beneath C; C itself is never matched, only its
        /// descendants. SetValue must run first so that PropName and PropValue are filled in. A
        /// null C returns at once.
        /// </summary>
        public static void SetCtrlValue(Control C)
        {
            if (C != null)
            {
                //反射字段
                foreach (Control c in C.Controls)
                {
                    // The field list is fetched again by reflection for each child control, and it
                    // holds only the public static struVal records.
                    Type t = typeof(ProgValue);
                    //获取字段
                    FieldInfo[] f = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                    for (int x = 0; x < f.Length; x++)
                    {
                        // A control is touched only when its Name equals a field name exactly; all
                        // other controls are just recursed into.
                        if (c.Name == f[x].Name)
                        {
                            //控件类型
                            Type tt = c.GetType();
                            //构造属性名
                            string strProName = ((struVal)f[x].GetValue(C)).PropName;
                            //构造属性值
                            object objpropvalue = ((struVal)f[x].GetValue(C)).PropValue;
                            // The field reads above pass C to GetValue, which ignores its argument
                            // for a static field. The property is looked up on the control's
                            // runtime type.
                            PropertyDescriptorCollection pro = TypeDescriptor.GetProperties(tt);
                            // Passing true makes Find ignore case. When the control has no such
                            // property, p is null and the record is skipped.
                            PropertyDescriptor p = pro.Find(strProName, true);
                            if (p != null)
                            {
                                switch (c.Name)
                                {
                                    // For these two names PropValue is read as an item index, so
                                    // "2" selects the third item. Convert.ToInt32 throws on
                                    // non-numeric text, and Items throws for an index outside the
                                    // list.
                                    case "lsvTheame":
                                    case "lsvWindowColor":
                                        //lsv控件单独处理
                                        ((ListView)c).Items[Convert.ToInt32(objpropvalue)].Selected = true;
                                        break;
                                    default:
                                        // ChangeType turns the text into the property's type:
                                        // "false" becomes bool false for Checked, while a Text
                                        // value stays a string.
                                        p.SetValue(c, Convert.ChangeType(objpropvalue, p.PropertyType));
                                        break;
                                }
                            }
                        }
                    }
                    // Recursing after the field scan reaches controls inside containers at any
                    // depth.
                    SetCtrlValue(c);
                }
            }
        }
        /// <summary>
        /// The reverse of SetCtrlValue: it reads each matched descendant's property and stores it
        /// as text in the same-named field, so a later SetCtrlValue restores the same state.
        /// </summary>
        public static void SetStaticValue(Control C)
        {
            if (C != null)
            {
                //反射字段
                foreach (Control c in C.Controls)
                {
                    Type t = typeof(ProgValue);
                    //获取字段
                    FieldInfo[] f = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                    // Writes the name of every visited control to the console, whether it matches
                    // a field or not.
                    Console.WriteLine(c.Name);
                    for (int x = 0; x < f.Length; x++)
                    {
                        if (c.Name == f[x].Name)
                        {
                            //控件类型
                            Type tt = c.GetType();
                            //构造属性名
                            string strPropertyName = ((struVal)f[x].GetValue(null)).PropName;
                            PropertyDescriptorCollection pro = TypeDescriptor.GetProperties(tt);
                            PropertyDescriptor p = pro.Find(strPropertyName, true);
                            // The struct's own fields in the order GetFields returns them. Index 3
                            // is used as PropValue, the fourth field declared.
                            FieldInfo[] fieldInfo = typeof(struVal).GetFields();
                            if (p != null)
                            {
                                //获取原值
                                object objstruVal = f[x].GetValue(null);
                                // GetValue returned a boxed copy of the struct, and setting
                                // fieldInfo[3] edits that box, not the static field. That is why
                                // the box is written back to the field after the switch; without
                                // the write-back the new value would be lost.
                                switch (c.Name)
                                {
                                    case "lsvTheame":
                                    case "lsvWindowColor":
                                        // Finds the first selected item. If none is selected, y
                                        // ends equal to Count and falls back to 0. With five items
                                        // and none selected, y reaches 5 and "0" is stored; with
                                        // the third item selected, "2" is stored.
                                        int y = 0;
                                        for (; y < ((ListView)c).Items.Count; y++)
                                        {
                                            if (((ListView)c).Items[y].Selected)
                                                break;
                                        }
                                        if (y == ((ListView)c).Items.Count)
                                            y = 0;
                                        fieldInfo[3].SetValue(objstruVal, y.ToString());
                                        break;
                                    default:
                                        // Other properties are stored through ToString(). A
                                        // Checked of true becomes "True", which ChangeType in
                                        // SetCtrlValue reads back as true.
                                        fieldInfo[3].SetValue(objstruVal, p.GetValue(c).ToString());
                                        break;
                                }
                                //赋予修改好的值
                                f[x].SetValue(null, objstruVal);
                            }
                        }
                    }
                    SetStaticValue(c);
                }
            }
        }
        /// <summary>
        /// 为字段值赋值
        /// </summary>
        public static void SetValue()
        {
            //系统核心
            chkLockTaskbar.Description = "锁定任务栏";
            // CtrlName repeats the field's own name, but the walks match on the field name itself.
            // PropName is Checked for the chk records and Text for the rest, and PropValue is the
            // default that SetCtrlValue applies.
            chkLockTaskbar.CtrlName = "chkLockTaskbar";
            chkLockTaskbar.PropName = "Checked";
            chkLockTaskbar.PropValue = "false";

            chkHidenTaskbar.Description = "自动隐藏任务栏";
            chkHidenTaskbar.CtrlName = "chkHidenTaskbar";
            chkHidenTaskbar.PropName = "Checked";
            chkHidenTaskbar.PropValue = "false";

            chkSmallIcon.Description = "使用小图标";
            chkSmallIcon.CtrlName = "chkSmallIcon";
            chkSmallIcon.PropName = "Checked";
            chkSmallIcon.PropValue = "false";

            comtbloc.Description = "屏幕上的任务栏位置";
            comtbloc.CtrlName = "comtbloc";
            comtbloc.PropName = "Text";
            // An empty default, so SetCtrlValue writes "" to the control's Text.
            comtbloc.PropValue = "";

            comtbbtn.Description = "任务栏按钮";
            comtbbtn.CtrlName = "comtbbtn";
            comtbbtn.PropName = "Text";
            comtbbtn.PropValue = "";

            chkAeroDesk.Description = "使用 Aero Desk 预览桌面";
            chkAeroDesk.CtrlName = "chkAeroDesk";
            chkAeroDesk.PropName = "Checked";
            chkAeroDesk.PropValue = "false";

            chkApplication.Description = "存储并显示最近在开始菜单中打开的程序";
            chkApplication.CtrlName = "chkApplication";
            chkApplication.PropName = "Checked";
            chkApplication.PropValue = "false";

            chkProject.Description = "存储并显示最近在开始菜单和任务栏中打开的项目";
            chkProject.CtrlName = "chkProject";
            chkProject.PropName = "Checked";
            chkProject.PropValue = "false";

            chkAddress.Description = "工具栏 - 地址";
            chkAddress.CtrlName = "chkAddress";
            chkAddress.PropName = "Checked";
            chkAddress.PropValue = "false";

            chkLink.Description = "工具栏 - 链接";
            chkLink.CtrlName = "chkLink";
            chkLink.PropName = "Checked";
            chkLink.PropValue = "false";

            chk360UDisk.Description = "工具栏 - 360UDiskGuard";
            chk360UDisk.CtrlName = "chk360UDisk";
            chk360UDisk.PropName = "Checked";
            chk360UDisk.PropValue = "false";

            chkInput.Description = "工具栏 - Tablet PC 输入面板";
            chkInput.CtrlName = "chkInput";
            chkInput.PropName = "Checked";
            chkInput.PropValue = "false";

            chkDesktop.Description = "工具栏 - 桌面";
            chkDesktop.CtrlName = "chkDesktop";
            chkDesktop.PropName = "Checked";
            chkDesktop.PropValue = "false";

            domudOpProNum.Description = "要显示的最近打开过的程序的数目";
            domudOpProNum.CtrlName = "domudOpProNum";
            domudOpProNum.PropName = "Text";
            // The default count is kept as the text "0" and written to Text, not to a numeric
            // property.
            domudOpProNum.PropValue = "0";

            domudUseProNum.Description = "要显示在跳转列表中的最近使用的项目数";
            domudUseProNum.CtrlName = "domudUseProNum";
            domudUseProNum.PropName = "Text";
            domudUseProNum.PropValue = "0";

            //开始菜单
            compowerbtn.Description = "电源按钮操作";
            // The records from here on follow the same pattern: Text with an empty default for the
            // cbo and com controls.
            compowerbtn.CtrlName = "compowerbtn";
            compowerbtn.PropName = "Text";
            compowerbtn.PropValue = "";

            cboMINet.Description = "任务栏上出现的图标和通知 - 网络";
            cboMINet.CtrlName = "cboMINet";
            cboMINet.PropName = "Text";
            cboMINet.PropValue = "";

            cboMIAutio.Description = "任务栏上出现的图标和通知 - 音量";
            cboMIAutio.CtrlName = "cboMIAutio";
            cboMIAutio.PropName = "Text";
            cboMIAutio.PropValue = "";

            cboMIControlManage.Description = "任务栏上出现的图标和通知 - 操作中心";
            cboMIControlManage.CtrlName = "cboMIControlManage";
            cboMIControlManage.PropName = "Text";
            cboMIControlManage.PropValue = "";

            cboMIWindowsTask.Description = "任务栏上出现的图标和通知 - Windows 任务管理器";
            cboMIWindowsTask.CtrlName = "cboMIWindowsTask";
            cboMIWindowsTask.PropName = "Text";
            cboMIWindowsTask.PropValue = "";

            cboMITencentQQ.Description = "任务栏上出现的图标和通知 - 腾讯QQ";
            cboMITencentQQ.CtrlName = "cboMITencentQQ";
            cboMITencentQQ.PropName = "Text";
            cboMITencentQQ.PropValue = "";

            cboMIExplorer.Description = "任务栏上出现的图标和通知 - Windows资源管理器";
            cboMIExplorer.CtrlName = "cboMIExplorer";
            cboMIExplorer.PropName = "Text";
            cboMIExplorer.PropValue = "";

            cboMIBkyService.Description = "任务栏上出现的图标和通知 - 百科园通用考试服务端";
            cboMIBkyService.CtrlName = "cboMIBkyService";
            cboMIBkyService.PropName = "Text";
            cboMIBkyService.PropValue = "";

            chkIconMes.Description = "任务栏上出现的图标和通知 - 始终在任务栏上显示所有图标和通知";
            chkIconMes.CtrlName = "chkIconMes";
            chkIconMes.PropName = "Checked";
            // The only Checked record in this group, with a default of "false" like the other chk
            // records.
            chkIconMes.PropValue = "false";

            cboSILock.Description = "打开或关闭系统图标 - 时钟";
            cboSILock.CtrlName = "cboSILock";
            cboSILock.PropName = "Text";
            cboSILock.PropValue = "";

            cboSIAutio.Description = "打开或关闭系统图标 - 音量";
            cboSIAutio.CtrlName = "cboSIAutio";
            cboSIAutio.PropName = "Text";
            cboSIAutio.PropValue = "";

            cboSINet.Description = "打开或关闭系统图标 - 网络";
            cboSINet.CtrlName = "cboSINet";
            cboSINet.PropName = "Text";
            cboSINet.PropValue = "";

            cboSIPower.Description = "打开或关闭系统图标 - 电源";
            cboSIPower.CtrlName = "cboSIPower";
            cboSIPower.PropName = "Text";
            cboSIPower.PropValue = "";

            cboSIControlManage.Description = "打开或关闭系统图标 - 操作中心";
            cboSIControlManage.CtrlName = "cboSIControlManage";
            cboSIControlManage.PropName = "Text";
            // The last assignment; every field declared above has now been given all four values.
            cboSIControlManage.PropValue = "";
        }
    }
}
