using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DataAccessLayer;
namespace Session
{

	/// <summary>
	/// Session operations against the information database; the static members take a connection
	/// string per call instead of using the one stored by the constructor.
	/// </summary>
	public class ExamSession
	{
		/// <summary>
		/// Connection string given to the constructor and used by the instance members.
		/// </summary>
		private string infoDBConString;

		/// <summary>
		/// Delegate fields typed like the three import events below; their delegate types are
		/// declared elsewhere in this namespace.
		/// </summary>
		private BeforeInportEventHadler beforeInportHandler;

		private InportingEventHadler inportingHandler;

		private InportErrorEventHadler inportErrorHandler;

		/// <summary>
		/// Raised before an Access import; its arguments are expected to carry the number of
		/// students about to be imported.
		/// </summary>
		public event BeforeInportEventHadler BeforeInport
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// Progress notification during an Access import, paired with InportingEvent's ListCount
		/// and InportCount.
		/// </summary>
		public event InportingEventHadler Inporting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// Import failure notification; the message travels in InportErrorEvent.ErrorInfo.
		/// </summary>
		public event InportErrorEventHadler InportError
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}


		/// <summary>
		/// Callers pass the information database connection string once here, then use instance
		/// members without repeating it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExamSession(string InfoDBConString)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InsertNewSession(SessionInfo si)
		{
		}

		/// <summary>
		/// The list is passed by ref, so the caller's variable itself may be replaced or altered by
		/// the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InsertNewSessions(ref List<SessionInfo> sil, bool sameState)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SessionFileEdit(string conString, SessionFile sf, byte[] fileContent)
		{
		}

		/// <summary>
		/// fileContent is a ref parameter: the caller must assign it, even to null, before calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SessionFileGet(string conString, SessionFile sf, ref byte[] fileContent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SessionFileDel(Guid sessionID, string studentNumber)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TeacherGradeGet(string conString, Guid sID, ref List<string> resultList)
		{
		}

		/// <summary>
		/// AllState is a flag passed with the list; the list is by ref like the other batch
		/// methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteSession(ref List<SessionInfo> sil, bool AllState)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionCount(Guid SolutionID, ref int Count)
		{
		}

		/// <summary>
		/// All three counters are ref, so each must be assigned before the call and is read back
		/// afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionStateCount(Guid SolutionID, ref int examingCount, ref int overCount, ref int waitCount)
		{
		}

		/// <summary>
		/// The four score figures come back as float through ref parameters; callers must
		/// initialise them first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionScoreCount(Guid SolutionID, ref float maxScore, ref float minScore, ref float avgScore, ref float avgPsScore)
		{
		}

		/// <summary>
		/// Returns the time through a ref parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetServerDateTime(ref DateTime sDateTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentExamSessionList(string studentNumber)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentTaskSessionList(string studentNumber)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentTaskList(string studentNumber)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentDemoSessionList()
		{
			return null;
		}

		/// <summary>
		/// The SessionInfo goes in and comes back by ref, so the caller's reference may be swapped
		/// for another instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSession(ref SessionInfo si)
		{
		}

		/// <summary>
		/// Two overloads differ only in the output shape, a DataTable or a list of SessionInfo, for
		/// the same teacher and solution filter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionList(ref DataTable dt, Guid TeacherID, Guid SolutionID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionList(ref List<SessionInfo> sil, Guid TeacherID, Guid SolutionID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionSAGridReport(Guid SessionID, ref string studentAnswer, ref string gridReport, ref string handleReport)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetGridSessionList(ref List<SessionInfo> sil, Guid TeacherID, Guid SolutionID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionMath(Guid SolutionID, string classValue, ref DataTable dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionGridReport(Guid SessionID, ref string gridReport, ref string handleReport)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGrid(string solutionName, int State, int thState, ref DataTable dt)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionGrade(string solutionName, int State, ref DataTable dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGridTeacher(string solutionName, int State, int thState, Guid teacherID, ref DataTable dt)
		{
		}

		/// <summary>
		/// This overload adds a column name, value and comparison symbol to the plain
		/// GetHandleGridTeacher filter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGridTeacher(string solutionName, int State, int thState, Guid teacherID, string columnName, string columnValue, string symbol, ref DataTable dt)
		{
		}

		/// <summary>
		/// Takes rows selected in a DataGridView; IDName names the column that holds each row's id,
		/// and allot is a flag passed with the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Sql_UpdateHandleTeacherID(DataGridViewSelectedRowCollection dgvc, string IDName, Guid teacherID, string ProcessInfo, bool allot)
		{
		}

		/// <summary>
		/// Guid-list variant of the teacher assignment, for callers without a grid selection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Sql_AssignTeacher(List<Guid> dgvc, Guid teacherID, string ProcessInfo)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHandleTeacherID(DataGridViewSelectedRowCollection dgvc, string IDName, Guid teacherID, string ProcessInfo)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSession(SessionInfo si, bool updateStartTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorkDataBackup(Guid sID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorkDataGet(Guid sID, ref SessionInfo si)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WorkDataThrow(string conString, Guid ssID)
		{
		}

		/// <summary>
		/// With out parameters the compiler needs SessionID and State set on every path, so both
		/// get default values before returning.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CheckStudentSession(Guid SoluID, string StudentNum, out Guid SessionID, out short State)
		{
			// Guid.Empty is the default; callers should test the return value before trusting
			// SessionID.
			SessionID = Guid.Empty;
			State = 0;
			return true;
		}

		/// <summary>
		/// Overload for callers that need only the yes/no answer and not the session id or state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CheckStudentSession(Guid SoluID, string StudentNum)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SessionClone(Guid dID, Guid sID)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateAnswer(string conString, Guid SessionID, string newAnswer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateLeftTime(string conString, Guid SessionID, long leftTime)
		{
		}

		/// <summary>
		/// Three ways to set the remaining time: one id, a list through UpdateLeftTime, or a list
		/// through UpdateSessionLeftTimeList.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateLeftTime(string conString, List<Guid> SessionID, long leftTime)
		{
		}

		/// <summary>
		/// leftTime is passed in and read back by ref, so it is both input and result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateGetLeftTime(string conString, Guid SessionID, ref long leftTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateSessionLeftTimeList(string conString, List<Guid> SessionID, long leftTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateState(string conString, Guid SessionID, short state)
		{
		}

		/// <summary>
		/// The id list is by ref, unlike the other list overloads, so the caller's list variable
		/// may be replaced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateStateList(string conString, ref List<Guid> SessionID, short state)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdatePaperNum(string conString, Guid SessionID, long PaperNum)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateClientIPAndName(string conString, Guid SessionID, string IP, string Name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateHandlerSession(string conString, SessionInfo si)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TeacherGradeUpdate(string conString, Guid sessionID, Guid GradeID, int GradeState, string gradeResult)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateClientIPAndNameList(string conString, List<Guid> SessionID, string IP, string Name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateScore(string conString, Guid SessionID, float Score)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateSesCusGrade(string conString, Guid SessionID, float Score)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateStudentContent(string conString, Guid SessionID, byte[] Package)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogUpdate(string conString, StuTLog stl)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogGet(string conString, StuTLog stl, ref string logContent)
		{
		}

		/// <summary>
		/// Returns both the log text and the attached file through ref parameters; initialise both
		/// before calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogGetFile(string conString, StuTLog stl, ref string logContent, ref byte[] logFile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogUpdateFile(string conString, StuTLog stl, byte[] fileContent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetStudentContent(string conString, Guid SessionID, ref byte[] Package)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetStudentCondition(string conString, Guid SessionID, ref bool unSubmited)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionExamInfo(string conString, Guid SessionID, ref byte[] Package, ref string GridReport, ref string StudentAnswer, ref string PaperData)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionReportInfo(string conString, Guid SolutionID, ref string gridReport)
		{
		}

		/// <summary>
		/// Returns an int; IsOnlyNull is passed in as a flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int BuildeSessionPassword(Guid SolutionID, bool IsOnlyNull)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildSessionPassword(Guid sessionID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSessionPassword(Guid sessionID)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionAllReportAnswerPaperNum(string conString, Guid solutionID, ref DataTable sessionDT)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateGridReport(string conString, Guid SessionID, string report)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SessionCopyByQtype(Guid sID, float cuSum, string cuReport, string cuSA)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateHandleState(string conString, Guid SessionID, short state)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ExportToAccess(Guid solutionID, string accFilePath)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InportFromAccess(Guid solutionID, string accFilePath)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleSessionFromQuestionID(Guid SolutionID, Guid questionID, ref List<HandleSessionInfo> handleSessionList)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHandleSession(HandleSessionInfo hsi)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetStudentReport(Guid SolutionID, ref List<string> ReportList, ref List<string> StuNumList)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateJKScore(string conString, Guid sID, float sScore)
		{
		}
	}
}
namespace Session
{
	/// <summary>
	/// Argument for BeforeInport; InportStudentCount is a public field and is not checked for
	/// range.
	/// </summary>
	public class BeforeInportEvent : EventArgs
	{
		public int InportStudentCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BeforeInportEvent()
		{
		}
	}
}
namespace Session
{
	/// <summary>
	/// Argument for InportError; ErrorInfo is a public field and may be null.
	/// </summary>
	public class InportErrorEvent : EventArgs
	{
		public string ErrorInfo;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InportErrorEvent()
		{
		}
	}
}
namespace Session
{
	/// <summary>
	/// Argument for Inporting; ListCount and InportCount are public fields set by whoever raises
	/// the event.
	/// </summary>
	public class InportingEvent : EventArgs
	{
		public int ListCount;

		public int InportCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InportingEvent()
		{
		}
	}
}
