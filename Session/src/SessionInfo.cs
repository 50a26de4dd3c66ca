using System;

namespace Session
{
	/// <summary>
	/// 考试会话信息（State: 0 等待, 1 考试中, 2 结束）
	/// </summary>
	public struct SessionInfo
	{
		public Guid SessionID;
		public Guid SolutionID;
		public Guid TeacherID;
		public string StudentNumber;
		public short State;
		public short HandleState;
		public long LeftTime;
		public long PaperNum;
		public string ClientIP;
		public string ClientName;
		public float Score;
		public string StudentAnswer;
		public string GridReport;
		public string HandleReport;
		public string PaperData;
		public DateTime StartTime;
		public byte[] Package;
	}

	/// <summary>
	/// 会话文件
	/// </summary>
	public struct SessionFile
	{
		public Guid SessionID;
		public string StudentNumber;
		public string FileName;
	}

	/// <summary>
	/// 学生操作日志
	/// </summary>
	public struct StuTLog
	{
		public Guid SessionID;
		public string StudentNumber;
		public string LogContent;
	}

	/// <summary>
	/// 按题评阅的会话
	/// </summary>
	public struct HandleSessionInfo
	{
		public Guid SessionID;
		public Guid QuestionID;
		public float Score;
		public string Report;
		public short State;
	}

	public delegate void BeforeInportEventHadler(object sender, BeforeInportEvent e);

	public delegate void InportingEventHadler(object sender, InportingEvent e);

	public delegate void InportErrorEventHadler(object sender, InportErrorEvent e);
}
