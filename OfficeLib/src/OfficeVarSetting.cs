/*
 * Stores and checks a marker inside an Office file. InitFile runs first: it records the working
 * file (filename) and backup (backup) paths, and copies between them or from a template, depending
 * on the direction flag. The Word methods then write or compare a document variable named by
 * VarName. The Excel methods add a hidden worksheet, or look for a worksheet, with a given name.
 * Each of these four methods opens filename in a new Office application instance and quits that
 * instance before returning, so filename must be set by InitFile beforehand.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using NetOffice;
using NetOffice.ExcelApi.Enums;
using NetOffice.WordApi.Enums;
using NetOffice.ExcelApi;
using NetOffice.WordApi;
using Application = NetOffice.WordApi.Application;
using Path = System.IO.Path;
using Shape = NetOffice.WordApi.Shape;
using Q = Question;

namespace OfficeLib
{
    public class OfficeVarSetting
    {
        /// <summary>
        /// Working file opened by all four attribute methods; only InitFile assigns it, and only
        /// when destinaName is non-empty.
        /// </summary>
        private String filename;
        /// <summary>
        /// Backup copy of the working file; assigned by InitFile whenever sourceName is non-empty.
        /// </summary>
        private String backup;

        // Word
        private NetOffice.WordApi.Application wordApp;
        private NetOffice.WordApi.Document wordDoc;

        // Excel
        private NetOffice.ExcelApi.Application excelApp;
        private NetOffice.ExcelApi.Workbook excelWB;

        // 题目分组（Word 或 Excel）
        private Q.QuestionGroupType groupType;

        // 文档变量名
        private const String VarName = "OfficeVarSetting";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfficeVarSetting(Q.QuestionGroupType qgt)
        {
            groupType = qgt;
        }

        /// <summary>
        /// setget true prepares the working file before use (from the backup, else the template),
        /// and false writes the backup (from the template or the working file). Returns false when
        /// both names are empty, or when setget is true and the needed template is missing.
        /// Example: source "", dest "a.doc", setget true, a.doc absent: the template is copied to
        /// a.doc and true is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitFile(String sourceName, String destinaName, Boolean setget)
        {
            // With both names empty, neither path is recorded, so filename keeps any earlier
            // value.
            if (sourceName == String.Empty && destinaName == String.Empty)
            {
                return false;
            }
            else if (sourceName == String.Empty)
            {
                filename = destinaName;

                // With setget false this branch only records filename and copies nothing.
                if (setget)
                {
                    FileInfo workFile = new FileInfo(filename);
                    if (!workFile.Exists)
                    {
                        string currentDir = AppDomain.CurrentDomain.BaseDirectory;
                        String templatePath = Path.Combine(currentDir, @"API\temPt.doc");

                        FileInfo template = new FileInfo(templatePath);

                        if (template.Exists)
                        {
                            File.Copy(template.FullName, workFile.FullName, true);
                        }
                        else
                        {
                            MessageBox.Show("文件不存在。请重新配置设定。", "文件状态", MessageBoxButtons.OK);
                            return false;
                        }
                    }
                }
            }
            else if (destinaName == String.Empty)
            {
                backup = sourceName;

                // The template overwrites the backup whether or not it already exists; if the
                // template is missing, nothing is copied and true is still returned.
                if (!setget)
                {
                    FileInfo backupFile = new FileInfo(backup);

                    string currentDir = AppDomain.CurrentDomain.BaseDirectory;
                    string templatePath = Path.Combine(currentDir, @"API\temPt.doc");

                    FileInfo template = new FileInfo(templatePath);

                    if (template.Exists)
                    {
                        File.Copy(template.FullName, backupFile.FullName, true);
                    }
                }
            }
            else
            {
                filename = destinaName;
                backup = sourceName;

                if (setget)
                {
                    FileInfo workFile = new FileInfo(filename);
                    FileInfo backupFile = new FileInfo(backup);

                    // An existing backup takes precedence over the template when restoring the
                    // working file.
                    if (backupFile.Exists)
                    {
                        File.Copy(backupFile.FullName, workFile.FullName, true);
                    }
                    else
                    {
                        string currentDir = AppDomain.CurrentDomain.BaseDirectory;
                        String templatePath = Path.Combine(currentDir, @"API\temPt.doc");

                        FileInfo template = new FileInfo(templatePath);

                        if (template.Exists)
                        {
                            File.Copy(template.FullName, workFile.FullName, true);
                        }
                        else
                        {
                            MessageBox.Show("文件不存在。请重新配置设定。", "文件状态", MessageBoxButtons.OK);
                            return false;
                        }
                    }
                }
                else
                {
                    FileInfo workFile = new FileInfo(filename);
                    FileInfo backupFile = new FileInfo(backup);

                    // Save direction: the working file overwrites the backup.
                    if (workFile.Exists)
                    {
                        File.Copy(workFile.FullName, backupFile.FullName, true);
                    }
                    else
                    {
                        // After the message the method still falls through and returns true.
                        MessageBox.Show("文件不存在。请重新配置设定。", "文件状态", MessageBoxButtons.OK);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes any variable already named VarName before adding it again, so the saved document
        /// holds the marker with the value varTemp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetWordAttribute(String varTemp)
        {
            wordApp = new Application();
            wordDoc = wordApp.Documents.Open(filename);
            foreach (Variable v in wordDoc.Variables)
            {
                if (v.Name == VarName) v.Delete();
            }
            wordDoc.Variables.Add(VarName, varTemp);
            wordDoc.Save();
            wordDoc.Close();
            wordApp.Quit();
            wordApp.Dispose();
        }

        /// <summary>
        /// Returns true only if a variable named VarName exists and its value equals defaultvalue
        /// by exact string comparison; the document is closed without saving.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetWordAttribute(String defaultvalue)
        {
            bool success = false;

            wordApp = new Application();
            wordDoc = wordApp.Documents.Open(filename);
            foreach (Variable v in wordDoc.Variables)
            {
                if (v.Name == VarName) success = v.Value == defaultvalue;
            }
            wordDoc.Close(WdSaveOptions.wdDoNotSaveChanges);
            wordApp.Quit();
            wordApp.Dispose();

            return success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExcelAttribute(String sheetname)
        {
            excelApp = new NetOffice.ExcelApi.Application();
            // Turning alerts off keeps Excel from showing prompts while the workbook is saved and
            // closed.
            excelApp.DisplayAlerts = false;
            excelWB = excelApp.Workbooks.Open(filename);
            // The added worksheet is renamed and hidden, so the marker is the presence of a sheet
            // with this name rather than any cell content.
            Worksheet sheet = (Worksheet)excelWB.Worksheets.Add();
            sheet.Name = sheetname;
            sheet.Visible = XlSheetVisibility.xlSheetHidden;
            excelWB.Save();
            excelWB.Close();
            excelApp.Quit();
            excelApp.Dispose();
        }

        /// <summary>
        /// True if any worksheet, hidden or visible, has exactly this name; Close(false) discards
        /// changes to the workbook.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetExcelAttribute(String sheetname)
        {
            bool success = false;

            excelApp = new NetOffice.ExcelApi.Application();
            excelApp.DisplayAlerts = false;
            excelWB = excelApp.Workbooks.Open(filename);
            foreach (Worksheet sheet in excelWB.Worksheets)
            {
                if (sheet.Name == sheetname) success = true;
            }
            excelWB.Close(false);
            excelApp.Quit();
            excelApp.Dispose();

            return success;
        }
    }
}
