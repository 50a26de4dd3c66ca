using System;
using System.Windows.Forms;
using Question;

namespace Student
{
    /// <summary>
    /// 学生基本信息
    /// </summary>
    public struct StudentInfo
    {
        /// <summary>
        /// StudentNumber is separate from this Guid, so a clash on StudentNumber can arise between
        /// records with distinct IDs on import or export.
        /// </summary>
        public Guid				StudentID;			//学生唯一编号
        public string			StudentNumber;		//学号
        public string			Name;				//姓名
        public string			College;			//教学单位
        public string			Faculty;			//专业
        public string			Class;				//班级
        public string			Password;			//口令
        public byte[]			Photo;				//照片
		public string			GradeNo;			//年级
		public string			Acayear;			//学年
		public string			Examsem;			//学期
		public string			Roomno;				//考场号
		public string			Courseno;			//课程代码
		public string			Coursename;			//课程名称
		public string			Cteacher;			//授课教师
		public string			Campus;				//校区名称
		public string			Accfor;				//校舍名称
    }

    
    
    /// <summary>
    /// 加载学生考试信息结构
    /// </summary>
    public struct StudentExamInfo
    {
        /// <summary>
        /// A struct, so fields start as null and zero until set; copies are independent values.
        /// </summary>
        public string Report;
        public float qScore;
        public float sScore;
    }

    /// <summary>
    /// 总分设置
    /// </summary>
    public struct SumScoreSet
    {
        public bool Used;
        public float PSPassScore;    // 平时总分及格分数
        public float JSPassScore;    // 卷面总分及格分数
        public float SecondScore;    //端转总分卷面成绩
    }

    /// <summary>
    /// Enum values are positional integers, so reordering or inserting members changes any stored
    /// numeric value.
    /// </summary>
    public enum ExportPackageClassStyle
    {
        EPCS_COLLEGE,
        EPCS_FACULTY,
        EPCS_CLASS,
        EPCS_COURSENO,
        EPCS_CTEACHER
    }

    public enum ExportClassStyle
    {
        /// <summary>
        /// ECS_NONE is zero, so a default ExportClassStyle means no grouping was chosen.
        /// </summary>
        ECS_NONE,					// ECS_NONE为未选择
        ECS_COLLEGE,				// ECS_COLLEGE为教学单位
        ECS_FACULTY,				// ECS_FACULTY为专业
        ECS_CLASS,					// ECS_CLASS为班级
        ECS_COURSENO,				// ECS_COURSENO为课程代码
        ECS_COURSENAME				// ECS_COURSENAME为课程全称
    }

    public enum InportExportStudentSameNumberState
    {
        /// <summary>
        /// None is zero and therefore the default state.
        /// </summary>
        None,
        ToCover
    }
}
