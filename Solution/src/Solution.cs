/*
 * Declares plain data carriers for a solution's settings: enums for use mode, submit content,
 * end-of-exam system action and IDE choice, and structs grouping safety, submit, base, difficulty,
 * naming, paper-rule, sequence and policy values. No type here has methods or checks, so every
 * rule on these values lives in the code that fills and reads them. All the structs are value
 * types, so assigning one copies its fields, and editing the copy leaves the original unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Serialization;
using Question;

namespace Solution
{
    /// <summary>
    /// Members take the numbers 0, 1 and 2 in declaration order, so reordering them changes any
    /// value already stored as a number.
    /// </summary>
    public enum SolutionUseMode
    {
        SUM_EXERCISE,
        SUM_EXAM,
        SUM_TASK
    } ;

    /// <summary>
    /// A default instance has every flag false and both list strings null.
    /// </summary>
    public struct SolutionSafeOption
    {
        public bool CloseShare;
        public bool CloseUSB;
        public bool CloseSoft;
        public string CloseSoftList;
        public bool OKSoft;
        public string OKSoftList;
        public bool HideRenWuLan;
        public bool ShowStuInfo;
        public bool ChangeSaveFile;
        public bool TickSaveFile;
    }

    public enum SolutionSubmitContent
    {
        SSC_ONLYSCORE,
        SSC_SCORE_PAPER
    } ;

    public struct SolutionSubmitOption
    {
        /// <summary>
        /// The default is SSC_ONLYSCORE, the member numbered 0.
        /// </summary>
        public SolutionSubmitContent SubmitContent;
        public bool CustomState;
        public float PsPass;
        public float JsPass;
        public float ScoreSet;
        public bool SubmitNeedPwd;
        public string SubmitTxtPwd;
        public bool MutiScore;
        public bool JZMutiScore;
        public bool NumberUnShowed;
        public bool ShowScoreDetail;
        public bool ShowPSFinalScore;
        public bool ShowEvalDetail;
        public bool ShowPaper;
        public bool ShowQAnalyze;
        public bool ShowRightAnswer;
        public bool HideObjReport;
        public bool ClearExamPath;
        public bool AutoSystemControl;
        /// <summary>
        /// The default is SSC_RETURN_LOGIN, the first member, so this holds a real action even when
        /// AutoSystemControl is false.
        /// </summary>
        public SolutionSystemControl SystemControl;
    }

    public enum SolutionSystemControl
    {
        SSC_RETURN_LOGIN,
        SSC_CLOSE_COMPUTER,
        SSC_RESTER_COMPUTER,
        SSC_LOCK_COMPUTER,
        SSC_CANCEL_COMPUTER
    } ;

    public struct SolutionBaseOption
    {
        public int ExamTime;
        public string InvigilatePassword;
        public string ExamPath;
        public string Notice;
        public int EndNoticeTime;
        public bool KeySign;
    }

    /// <summary>
    /// Only this struct carries the attribute, which marks it for runtime serialization.
    /// </summary>
    [Serializable]
    public struct SignFileInfo
    {
        public Guid FileID;
        public Guid SolutionID;
        public string FileName;
        public DateTime FileAddTime;
        public FileCategory FileType;
        public MediaCategory MediaType; 
        /// <summary>
        /// Copying the struct copies only this array reference, so the copies share one byte
        /// buffer.
        /// </summary>
        public byte[] FileContent;
        public string FileMD5;
        public string FileMemo;
    }

    public enum SolutionFrontPageIDE
    {
        FPIDE_2003,
        FPIDE_2007,
        SHAREPOINT_2010
    } ;

    public enum SolutionDreamweaverIDE
    {
        DRRIDE_DEFAULT,
        DRRIDE_2007
    } ;

    /// <summary>
    /// Nothing here keeps each Min at or below its Max, or keeps the three ranges apart.
    /// </summary>
    public struct DifficultRange
    {
        public int EasyMin;
        public int EasyMax;
        public int MiddleMin;
        public int MiddleMax;
        public int DiffMin;
        public int DiffMax;
    }


    public struct PaperQuestionTypeName
    {
        public string RadioName;
        public string CheckName;
        public string FillName;
        public string YesNoName;
        public string WindowsFileName;
        public string WindowsDisplayName;
        public string WindowsLocalConnectionName;
        public string WindowsTaskBarName;
        public string WindowsPrintSettingName;
        public string WindowsIMEName;
        public string TypingName;
        public string CTypingName;
        public string CETypingName;
        public string OutLookName;
        public string IEName;
        public string WordOperctiveName;
        public string ExcelOperctiveName;
        public string PPTOperctiveName;
        public string AccessOperctiveName;
    }

    /// <summary>
    /// A default rule has qScore 0, qCount 0 and an empty ClassID.
    /// </summary>
    public struct PaperRule
    {
        public string prName;
        public QuestionType qType;
        public QuestionGroupType qgType;
        public short cqgType;
        public int BloomMain;
        public int BloomSub;
        public float qScore;
        public int qCount;
        public float qDiff;
        public Guid ClassID;
        public bool MakePaperUse;
        public QuestionContentType qct;
    }

    /// <summary>
    /// The times are held as strings, so nothing here checks that they parse or that StartTime
    /// comes before EndTime.
    /// </summary>
    public struct SequenceOption
    {
        public int SequenceNO;
        public String StartTime;
        public String EndTime;
    }
    public struct PaperPolicy
    {
        public Guid ID;
        /// <summary>
        /// This is a string field, not an instance of the PaperRule struct declared above.
        /// </summary>
        public string PaperRule;
        public int IsStarted;
    }

}
