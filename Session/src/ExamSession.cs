/*
 * Reads and writes exam session rows and related rows in the SessionFile, TeacherGrade, StuTLog
 * and HandleSession tables. It also joins the Solution and Student tables and copies sessions to
 * and from an Access file. Every query goes through Query, which passes the SQL and its positional
 * values to DataAccess, where they bind as @p0, @p1 and so on. Each call opens a fresh connection,
 * so nothing is held between calls. Instance members use the constructor's connection string,
 * while static members take one per call. Access import progress and failure are reported through
 * three events rather than return values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DataAccessLayer;
using Solution;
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
				beforeInportHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				beforeInportHandler -= value;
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
				inportingHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				inportingHandler -= value;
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
				inportErrorHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				inportErrorHandler -= value;
			}
		}


		/// <summary>
		/// ExamSession 表中由会话记录写入的列，依次对应参数 @p0, @p1, ...
		/// </summary>
		private static readonly string[] Columns = { "SessionID", "SolutionID", "TeacherID", "StudentNumber", "State", "HandleState", "LeftTime", "PaperNum", "ClientIP", "ClientName", "Score", "StudentAnswer", "GridReport", "HandleReport", "PaperData" };

		private static readonly string InsertSql = "insert into ExamSession (" + string.Join(", ", Columns) + ") values (" + string.Join(", ", Columns.Select((c, i) => "@p" + i)) + ")";

		private static readonly string UpdateSql = "update ExamSession set " + string.Join(", ", Columns.Select((c, i) => c + " = @p" + i).Skip(1));

		private const string SolutionJoin = " from ExamSession s inner join Solution o on s.SolutionID = o.SolutionID where o.UseMode = @p0";

		private const string HandleGridSql = "select s.SessionID, s.StudentNumber, s.Score, s.HandleState, s.HandleTeacherID, s.ProcessInfo from ExamSession s inner join Solution o on s.SolutionID = o.SolutionID where o.SolutionName = @p0 and s.State = @p1 and s.HandleState = @p2";

		private const string AssignTeacherSql = "update ExamSession set HandleTeacherID = @p1, ProcessInfo = @p2 where SessionID = @p0";

		/// <summary>
		/// Access 文件的提供程序：应用配置 AccessProvider 可指定另一个已注册的提供程序
		/// </summary>
		private static readonly string AccessProvider = ConfigurationManager.AppSettings["AccessProvider"] ?? "System.Data.OleDb";

		/// <summary>
		/// One shared generator serves every instance. BuildSessionPassword locks on it because
		/// Random is not safe for concurrent use.
		/// </summary>
		private static readonly Random random = new Random();

		/// <summary>
		/// Every method in this class reaches the database through here, even for updates;
		/// statements that return no rows simply produce an empty table.
		/// </summary>
		private static DataTable Query(string conString, string sql, params object[] values)
		{
			DataTable dt;
			new DataAccess(conString).Execute(sql, out dt, values);
			return dt;
		}

		private static void SetColumn(string conString, Guid SessionID, string column, object value)
		{
			Query(conString, "update ExamSession set " + column + " = @p1 where SessionID = @p0", SessionID, value);
		}

		/// <summary>
		/// 没有 keys 对应的行时先插入，再更新 set 中的列
		/// </summary>
		private static void Upsert(string conString, string table, string[] keys, string set, params object[] values)
		{
			// For keys SessionID, StudentNumber and FileName, where becomes SessionID = @p0 and
			// StudentNumber = @p1 and FileName = @p2. The values after the keys are then used by
			// set as @p3 and onwards.
			string where = string.Join(" and ", keys.Select((k, i) => k + " = @p" + i));
			// Both statements go in one batch: the insert adds the key row only if it is missing,
			// and the update then always writes the set columns. The result is one row per key,
			// whether or not it existed before.
			Query(conString, "insert into " + table + " (" + string.Join(", ", keys) + ") select " + string.Join(", ", keys.Select((k, i) => "@p" + i))
				+ " where not exists (select * from " + table + " where " + where + "); update " + table + " set " + set + " where " + where, values);
		}

		private static object[] ToValues(SessionInfo si)
		{
			return new object[] { si.SessionID, si.SolutionID, si.TeacherID, si.StudentNumber, si.State, si.HandleState, si.LeftTime, si.PaperNum, si.ClientIP, si.ClientName, si.Score, si.StudentAnswer, si.GridReport, si.HandleReport, si.PaperData };
		}

		/// <summary>
		/// Reads every column of a select * row, including StartTime and Package, which are not in
		/// Columns. The direct casts need the columns to be non-null and of exactly these types, or
		/// unboxing throws.
		/// </summary>
		private static SessionInfo ToSessionInfo(DataRow r)
		{
			SessionInfo si = new SessionInfo();
			si.SessionID = (Guid)r["SessionID"];
			si.SolutionID = (Guid)r["SolutionID"];
			// A NULL TeacherID becomes Guid.Empty, the same value InsertNewSessions treats as no
			// id.
			si.TeacherID = r["TeacherID"] as Guid? ?? Guid.Empty;
			si.StudentNumber = r["StudentNumber"] as string;
			si.State = (short)r["State"];
			si.HandleState = (short)r["HandleState"];
			si.LeftTime = (long)r["LeftTime"];
			si.PaperNum = (long)r["PaperNum"];
			si.ClientIP = r["ClientIP"] as string;
			si.ClientName = r["ClientName"] as string;
			si.Score = (float)r["Score"];
			si.StudentAnswer = r["StudentAnswer"] as string;
			si.GridReport = r["GridReport"] as string;
			si.HandleReport = r["HandleReport"] as string;
			si.PaperData = r["PaperData"] as string;
			// StartTime is set only by UpdateSession when it is asked to, so a NULL is read back
			// as DateTime.MinValue.
			si.StartTime = r["StartTime"] as DateTime? ?? DateTime.MinValue;
			si.Package = r["Package"] as byte[];
			return si;
		}

		private static List<SessionInfo> ToSessionList(DataTable dt)
		{
			return dt.Rows.Cast<DataRow>().Select(ToSessionInfo).ToList();
		}

		/// <summary>
		/// Callers pass the information database connection string once here, then use instance
		/// members without repeating it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExamSession(string InfoDBConString)
		{
			infoDBConString = InfoDBConString;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InsertNewSession(SessionInfo si)
		{
			// Writes all fifteen Columns, including a Guid.Empty SessionID if the caller did not
			// set one. InsertNewSessions is the path that fills in ids.
			Query(infoDBConString, InsertSql, ToValues(si));
		}

		/// <summary>
		/// The list is passed by ref, so the caller's variable itself may be replaced or altered by
		/// the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InsertNewSessions(ref List<SessionInfo> sil, bool sameState)
		{
			// 未指定编号的会话获得新编号并写回列表；sameState 时都取第一个会话的状态
			for (int i = 0; i < sil.Count; i++)
			{
				// The session is written back into the list after the insert. Either way, the list
				// then holds the generated id and the copied state.
				SessionInfo si = sil[i];
				if (si.SessionID == Guid.Empty) si.SessionID = Guid.NewGuid();
				if (sameState) si.State = sil[0].State;
				InsertNewSession(si);
				sil[i] = si;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SessionFileEdit(string conString, SessionFile sf, byte[] fileContent)
		{
			// Keys on session, student and file name, so saving the same file again replaces its
			// content instead of adding a row.
			Upsert(conString, "SessionFile", new[] { "SessionID", "StudentNumber", "FileName" }, "FileContent = @p3", sf.SessionID, sf.StudentNumber, sf.FileName, fileContent);
		}

		/// <summary>
		/// fileContent is a ref parameter: the caller must assign it, even to null, before calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SessionFileGet(string conString, SessionFile sf, ref byte[] fileContent)
		{
			DataTable dt = Query(conString, "select FileContent from SessionFile where SessionID = @p0 and StudentNumber = @p1 and FileName = @p2", sf.SessionID, sf.StudentNumber, sf.FileName);
			// A missing row and a NULL FileContent both give null.
			fileContent = dt.Rows.Count > 0 ? dt.Rows[0][0] as byte[] : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SessionFileDel(Guid sessionID, string studentNumber)
		{
			Query(infoDBConString, "delete from SessionFile where SessionID = @p0 and StudentNumber = @p1", sessionID, studentNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TeacherGradeGet(string conString, Guid sID, ref List<string> resultList)
		{
			// Always returns a new list, one entry per TeacherGrade row of the session, and it is
			// empty when there are none.
			resultList = new List<string>();
			foreach (DataRow r in Query(conString, "select GradeResult from TeacherGrade where SessionID = @p0", sID).Rows)
				resultList.Add(r[0] as string);
		}

		/// <summary>
		/// AllState is a flag passed with the list; the list is by ref like the other batch
		/// methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteSession(ref List<SessionInfo> sil, bool AllState)
		{
			// AllState 为 false 时只删除等待中的会话
			foreach (SessionInfo si in sil)
				Query(infoDBConString, "delete from ExamSession where SessionID = @p0" + (AllState ? "" : " and State = 0"), si.SessionID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionCount(Guid SolutionID, ref int Count)
		{
			// count(*) always returns one row, so Rows[0] exists even for an unknown solution, and
			// the count is then 0.
			Count = Convert.ToInt32(Query(infoDBConString, "select count(*) from ExamSession where SolutionID = @p0", SolutionID).Rows[0][0]);
		}

		/// <summary>
		/// All three counters are ref, so each must be assigned before the call and is read back
		/// afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionStateCount(Guid SolutionID, ref int examingCount, ref int overCount, ref int waitCount)
		{
			// count over a case expression counts only rows where the case is not null. So each
			// column counts one State value: 1 for examing, 2 for over and 0 for waiting. Other
			// states are counted in none of them.
			DataRow r = Query(infoDBConString, "select count(case when State = 1 then 1 end), count(case when State = 2 then 1 end), count(case when State = 0 then 1 end) from ExamSession where SolutionID = @p0", SolutionID).Rows[0];
			examingCount = Convert.ToInt32(r[0]);
			overCount = Convert.ToInt32(r[1]);
			waitCount = Convert.ToInt32(r[2]);
		}

		/// <summary>
		/// The four score figures come back as float through ref parameters; callers must
		/// initialise them first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionScoreCount(Guid SolutionID, ref float maxScore, ref float minScore, ref float avgScore, ref float avgPsScore)
		{
			DataRow r = Query(infoDBConString, "select max(Score), min(Score), avg(Score), avg(CusGrade) from ExamSession where SolutionID = @p0", SolutionID).Rows[0];
			// With no sessions the aggregates come back NULL, and each figure becomes 0.
			// avgPsScore averages the CusGrade column rather than Score.
			maxScore = r.IsNull(0) ? 0 : Convert.ToSingle(r[0]);
			minScore = r.IsNull(1) ? 0 : Convert.ToSingle(r[1]);
			avgScore = r.IsNull(2) ? 0 : Convert.ToSingle(r[2]);
			avgPsScore = r.IsNull(3) ? 0 : Convert.ToSingle(r[3]);
		}

		/// <summary>
		/// Returns the time through a ref parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetServerDateTime(ref DateTime sDateTime)
		{
			// The time comes from the database server's clock, so every client reads the same time
			// whatever its local clock says.
			sDateTime = Convert.ToDateTime(Query(infoDBConString, "select getdate()").Rows[0][0]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentExamSessionList(string studentNumber)
		{
			// @p0 selects exam-mode solutions and @p1 the student. The task variants below differ
			// only in the mode and in the columns selected.
			return Query(infoDBConString, "select s.*, o.SolutionName" + SolutionJoin + " and s.StudentNumber = @p1", (int)SolutionUseMode.SUM_EXAM, studentNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentTaskSessionList(string studentNumber)
		{
			return Query(infoDBConString, "select s.*, o.SolutionName" + SolutionJoin + " and s.StudentNumber = @p1", (int)SolutionUseMode.SUM_TASK, studentNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentTaskList(string studentNumber)
		{
			// distinct gives one row per task solution, however many sessions the student has in
			// it.
			return Query(infoDBConString, "select distinct o.SolutionID, o.SolutionName" + SolutionJoin + " and s.StudentNumber = @p1", (int)SolutionUseMode.SUM_TASK, studentNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable GetStudentDemoSessionList()
		{
			// No student filter is added, so this returns every exercise-mode session.
			return Query(infoDBConString, "select s.*, o.SolutionName" + SolutionJoin, (int)SolutionUseMode.SUM_EXERCISE);
		}

		/// <summary>
		/// The SessionInfo goes in and comes back by ref, so the caller's reference may be swapped
		/// for another instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSession(ref SessionInfo si)
		{
			DataTable dt = Query(infoDBConString, "select * from ExamSession where SessionID = @p0", si.SessionID);
			// When no row matches, si is left as the caller passed it, so the caller must compare
			// it to tell "found" from "not found".
			if (dt.Rows.Count > 0) si = ToSessionInfo(dt.Rows[0]);
		}

		/// <summary>
		/// Two overloads differ only in the output shape, a DataTable or a list of SessionInfo, for
		/// the same teacher and solution filter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionList(ref DataTable dt, Guid TeacherID, Guid SolutionID)
		{
			dt = Query(infoDBConString, "select * from ExamSession where TeacherID = @p0 and SolutionID = @p1", TeacherID, SolutionID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionList(ref List<SessionInfo> sil, Guid TeacherID, Guid SolutionID)
		{
			DataTable dt = null;
			// Reuses the DataTable overload and converts each row through ToSessionInfo.
			GetSessionList(ref dt, TeacherID, SolutionID);
			sil = ToSessionList(dt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionSAGridReport(Guid SessionID, ref string studentAnswer, ref string gridReport, ref string handleReport)
		{
			// Rows[0] throws when the session id does not exist.
			DataRow r = Query(infoDBConString, "select StudentAnswer, GridReport, HandleReport from ExamSession where SessionID = @p0", SessionID).Rows[0];
			studentAnswer = r[0] as string;
			gridReport = r[1] as string;
			handleReport = r[2] as string;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetGridSessionList(ref List<SessionInfo> sil, Guid TeacherID, Guid SolutionID)
		{
			// Only sessions that already have a grid report are returned.
			sil = ToSessionList(Query(infoDBConString, "select * from ExamSession where TeacherID = @p0 and SolutionID = @p1 and GridReport is not null", TeacherID, SolutionID));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionMath(Guid SolutionID, string classValue, ref DataTable dt)
		{
			// The inner join on Student drops sessions whose student number has no Student row or
			// belongs to another class.
			dt = Query(infoDBConString, "select count(*) as StudentCount, max(s.Score) as MaxScore, min(s.Score) as MinScore, avg(s.Score) as AvgScore from ExamSession s inner join Student t on s.StudentNumber = t.StudentNumber where s.SolutionID = @p0 and t.Class = @p1", SolutionID, classValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionGridReport(Guid SessionID, ref string gridReport, ref string handleReport)
		{
			// The answer text is fetched by the shared query but thrown away.
			string studentAnswer = null;
			GetSessionSAGridReport(SessionID, ref studentAnswer, ref gridReport, ref handleReport);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGrid(string solutionName, int State, int thState, ref DataTable dt)
		{
			dt = Query(infoDBConString, HandleGridSql, solutionName, State, thState);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetSessionGrade(string solutionName, int State, ref DataTable dt)
		{
			dt = Query(infoDBConString, "select s.SessionID, s.StudentNumber, t.Name, s.Score, s.CusGrade, s.JKScore from ExamSession s inner join Solution o on s.SolutionID = o.SolutionID left join Student t on s.StudentNumber = t.StudentNumber where o.SolutionName = @p0 and s.State = @p1", solutionName, State);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGridTeacher(string solutionName, int State, int thState, Guid teacherID, ref DataTable dt)
		{
			// Same as GetHandleGrid, with a fourth condition for the assigned teacher.
			dt = Query(infoDBConString, HandleGridSql + " and s.HandleTeacherID = @p3", solutionName, State, thState, teacherID);
		}

		/// <summary>
		/// This overload adds a column name, value and comparison symbol to the plain
		/// GetHandleGridTeacher filter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleGridTeacher(string solutionName, int State, int thState, Guid teacherID, string columnName, string columnValue, string symbol, ref DataTable dt)
		{
			// symbol is compared in lower case against a fixed list of operators, and anything
			// else throws ArgumentException before any query runs.
			if (Array.IndexOf(new[] { "=", "<>", "<", ">", "<=", ">=", "like" }, symbol.ToLower()) < 0) throw new ArgumentException("symbol");
			// The column name is bracketed, with ] doubled. For example, columnName Score and
			// symbol >= add "and s.[Score] >= @p4", where @p4 carries columnValue.
			dt = Query(infoDBConString, HandleGridSql + " and s.HandleTeacherID = @p3 and s.[" + columnName.Replace("]", "]]") + "] " + symbol + " @p4", solutionName, State, thState, teacherID, columnValue);
		}

		/// <summary>
		/// Takes rows selected in a DataGridView; IDName names the column that holds each row's id,
		/// and allot is a flag passed with the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Sql_UpdateHandleTeacherID(DataGridViewSelectedRowCollection dgvc, string IDName, Guid teacherID, string ProcessInfo, bool allot)
		{
			// allot 为 false 时取消这些会话的评阅教师
			foreach (DataGridViewRow row in dgvc)
				Query(infoDBConString, AssignTeacherSql, new Guid(row.Cells[IDName].Value.ToString()), allot ? (object)teacherID : null, ProcessInfo);
		}

		/// <summary>
		/// Guid-list variant of the teacher assignment, for callers without a grid selection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Sql_AssignTeacher(List<Guid> dgvc, Guid teacherID, string ProcessInfo)
		{
			// Unlike the grid variant, this always assigns the teacher and never clears it.
			foreach (Guid id in dgvc)
				Query(infoDBConString, AssignTeacherSql, id, teacherID, ProcessInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHandleTeacherID(DataGridViewSelectedRowCollection dgvc, string IDName, Guid teacherID, string ProcessInfo)
		{
			// Passing true makes the grid variant assign teacherID rather than clear it.
			Sql_UpdateHandleTeacherID(dgvc, IDName, teacherID, ProcessInfo, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSession(SessionInfo si, bool updateStartTime)
		{
			// Adds the optional StartTime, set to server time, before the where clause, so the SQL
			// reads set ..., PaperData = @p14, StartTime = getdate() where SessionID = @p0.
			Query(infoDBConString, UpdateSql + (updateStartTime ? ", StartTime = getdate()" : "") + " where SessionID = @p0", ToValues(si));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorkDataBackup(Guid sID)
		{
			// Copies the current Package into WorkData inside the database. WorkDataGet reads the
			// copy and WorkDataThrow clears it.
			Query(infoDBConString, "update ExamSession set WorkData = Package where SessionID = @p0", sID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WorkDataGet(Guid sID, ref SessionInfo si)
		{
			DataTable dt = Query(infoDBConString, "select WorkData from ExamSession where SessionID = @p0", sID);
			// si must not be null. Package is overwritten with the backup, or with null when there
			// is none.
			si.SessionID = sID;
			si.Package = dt.Rows.Count > 0 ? dt.Rows[0][0] as byte[] : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void WorkDataThrow(string conString, Guid ssID)
		{
			// Sets WorkData to NULL, so a later WorkDataGet returns a null Package.
			Query(conString, "update ExamSession set WorkData = null where SessionID = @p0", ssID);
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
			DataTable dt = Query(infoDBConString, "select SessionID, State from ExamSession where SolutionID = @p0 and StudentNumber = @p1", SoluID, StudentNum);
			if (dt.Rows.Count == 0) return false;
			// If several sessions match, only the first row returned is reported.
			SessionID = (Guid)dt.Rows[0][0];
			State = (short)dt.Rows[0][1];
			return true;
		}

		/// <summary>
		/// Overload for callers that need only the yes/no answer and not the session id or state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CheckStudentSession(Guid SoluID, string StudentNum)
		{
			Guid sessionID;
			short state;
			// The out values are discarded.
			return CheckStudentSession(SoluID, StudentNum, out sessionID, out state);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SessionClone(Guid dID, Guid sID)
		{
			// 把 sID 的答卷、试卷、报告、内容和成绩复制到 dID
			DataTable dt = Query(infoDBConString, "select StudentAnswer, PaperData, PaperNum, GridReport, Package, Score from ExamSession where SessionID = @p0", sID);
			if (dt.Rows.Count == 0) return false;
			// Puts dID first and then the six selected values in select order, so StudentAnswer is
			// @p1 through Score at @p6. The select list and the update's numbering must stay in
			// step.
			object[] values = new object[] { dID }.Concat(dt.Rows[0].ItemArray).ToArray();
			Query(infoDBConString, "update ExamSession set StudentAnswer = @p1, PaperData = @p2, PaperNum = @p3, GridReport = @p4, Package = @p5, Score = @p6 where SessionID = @p0", values);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateAnswer(string conString, Guid SessionID, string newAnswer)
		{
			// The single-value setters below all go through SetColumn, with a fixed column name
			// each.
			SetColumn(conString, SessionID, "StudentAnswer", newAnswer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateLeftTime(string conString, Guid SessionID, long leftTime)
		{
			SetColumn(conString, SessionID, "LeftTime", leftTime);
		}

		/// <summary>
		/// Three ways to set the remaining time: one id, a list through UpdateLeftTime, or a list
		/// through UpdateSessionLeftTimeList.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateLeftTime(string conString, List<Guid> SessionID, long leftTime)
		{
			// One update per id, each on its own connection. An empty list does nothing.
			foreach (Guid id in SessionID)
				UpdateLeftTime(conString, id, leftTime);
		}

		/// <summary>
		/// leftTime is passed in and read back by ref, so it is both input and result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateGetLeftTime(string conString, Guid SessionID, ref long leftTime)
		{
			UpdateLeftTime(conString, SessionID, leftTime);
			// Reads back what is stored after the write. Rows[0] throws if the session does not
			// exist.
			leftTime = (long)Query(conString, "select LeftTime from ExamSession where SessionID = @p0", SessionID).Rows[0][0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateSessionLeftTimeList(string conString, List<Guid> SessionID, long leftTime)
		{
			// Same as the list overload of UpdateLeftTime.
			UpdateLeftTime(conString, SessionID, leftTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateState(string conString, Guid SessionID, short state)
		{
			SetColumn(conString, SessionID, "State", state);
		}

		/// <summary>
		/// The id list is by ref, unlike the other list overloads, so the caller's list variable
		/// may be replaced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateStateList(string conString, ref List<Guid> SessionID, short state)
		{
			// The list itself is not changed; ref only lets the callee replace the variable.
			foreach (Guid id in SessionID)
				UpdateState(conString, id, state);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdatePaperNum(string conString, Guid SessionID, long PaperNum)
		{
			SetColumn(conString, SessionID, "PaperNum", PaperNum);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateClientIPAndName(string conString, Guid SessionID, string IP, string Name)
		{
			// Both columns are written together, and a null IP or Name stores NULL.
			Query(conString, "update ExamSession set ClientIP = @p1, ClientName = @p2 where SessionID = @p0", SessionID, IP, Name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateHandlerSession(string conString, SessionInfo si)
		{
			// Writes only the grading fields HandleReport, HandleState and Score; all other
			// columns stay as they are.
			Query(conString, "update ExamSession set HandleReport = @p1, HandleState = @p2, Score = @p3 where SessionID = @p0", si.SessionID, si.HandleReport, si.HandleState, si.Score);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TeacherGradeUpdate(string conString, Guid sessionID, Guid GradeID, int GradeState, string gradeResult)
		{
			// One row per session and grade id. GradeState becomes @p2 and gradeResult @p3 after
			// the two key values.
			Upsert(conString, "TeacherGrade", new[] { "SessionID", "GradeID" }, "GradeState = @p2, GradeResult = @p3", sessionID, GradeID, GradeState, gradeResult);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateClientIPAndNameList(string conString, List<Guid> SessionID, string IP, string Name)
		{
			// One update per id, each on its own connection.
			foreach (Guid id in SessionID)
				UpdateClientIPAndName(conString, id, IP, Name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateScore(string conString, Guid SessionID, float Score)
		{
			SetColumn(conString, SessionID, "Score", Score);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateSesCusGrade(string conString, Guid SessionID, float Score)
		{
			// CusGrade is the column averaged as avgPsScore in GetSessionScoreCount.
			SetColumn(conString, SessionID, "CusGrade", Score);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateStudentContent(string conString, Guid SessionID, byte[] Package)
		{
			SetColumn(conString, SessionID, "Package", Package);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogUpdate(string conString, StuTLog stl)
		{
			// Shares the session and student row with STLogUpdateFile. Each writes only its own
			// column, so the log text and the file do not overwrite each other.
			Upsert(conString, "StuTLog", new[] { "SessionID", "StudentNumber" }, "LogContent = @p2", stl.SessionID, stl.StudentNumber, stl.LogContent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogGet(string conString, StuTLog stl, ref string logContent)
		{
			byte[] logFile = null;
			// The file is fetched along with the text and then dropped.
			STLogGetFile(conString, stl, ref logContent, ref logFile);
		}

		/// <summary>
		/// Returns both the log text and the attached file through ref parameters; initialise both
		/// before calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogGetFile(string conString, StuTLog stl, ref string logContent, ref byte[] logFile)
		{
			DataTable dt = Query(conString, "select LogContent, LogFile from StuTLog where SessionID = @p0 and StudentNumber = @p1", stl.SessionID, stl.StudentNumber);
			logContent = dt.Rows.Count > 0 ? dt.Rows[0][0] as string : null;
			// A missing row gives null for both; otherwise each is null only when its column is
			// NULL.
			logFile = dt.Rows.Count > 0 ? dt.Rows[0][1] as byte[] : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void STLogUpdateFile(string conString, StuTLog stl, byte[] fileContent)
		{
			Upsert(conString, "StuTLog", new[] { "SessionID", "StudentNumber" }, "LogFile = @p2", stl.SessionID, stl.StudentNumber, fileContent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetStudentContent(string conString, Guid SessionID, ref byte[] Package)
		{
			// Rows[0] throws for an unknown session, while a NULL Package gives null.
			Package = Query(conString, "select Package from ExamSession where SessionID = @p0", SessionID).Rows[0][0] as byte[];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetStudentCondition(string conString, Guid SessionID, ref bool unSubmited)
		{
			// Only State 2 counts as submitted, so waiting (0), examing (1) and any other value
			// all give true.
			unSubmited = (short)Query(conString, "select State from ExamSession where SessionID = @p0", SessionID).Rows[0][0] != 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionExamInfo(string conString, Guid SessionID, ref byte[] Package, ref string GridReport, ref string StudentAnswer, ref string PaperData)
		{
			// All four fields come from one row, and Rows[0] throws for an unknown session.
			DataRow r = Query(conString, "select Package, GridReport, StudentAnswer, PaperData from ExamSession where SessionID = @p0", SessionID).Rows[0];
			Package = r[0] as byte[];
			GridReport = r[1] as string;
			StudentAnswer = r[2] as string;
			PaperData = r[3] as string;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionReportInfo(string conString, Guid SolutionID, ref string gridReport)
		{
			// 方案中第一个已有报告的会话的报告
			DataTable dt = Query(conString, "select top 1 GridReport from ExamSession where SolutionID = @p0 and GridReport is not null", SolutionID);
			// No order is given, so which session's report comes back is up to the server. It is
			// null when no session has a report.
			gridReport = dt.Rows.Count > 0 ? dt.Rows[0][0] as string : null;
		}

		/// <summary>
		/// Returns an int; IsOnlyNull is passed in as a flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int BuildeSessionPassword(Guid SolutionID, bool IsOnlyNull)
		{
			// When IsOnlyNull is set, sessions that already have a password keep it. Otherwise
			// every session of the solution gets a new one.
			DataTable dt = Query(infoDBConString, "select SessionID from ExamSession where SolutionID = @p0" + (IsOnlyNull ? " and Password is null" : ""), SolutionID);
			foreach (DataRow r in dt.Rows)
				BuildSessionPassword((Guid)r[0]);
			// Returns the number of sessions given a password, which is 0 for an unknown solution.
			return dt.Rows.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildSessionPassword(Guid sessionID)
		{
			// Next(100000, 1000000) returns 100000 to 999999, so the password is always six
			// digits. The lock is held through the database update as well.
			lock (random)
				SetColumn(infoDBConString, sessionID, "Password", random.Next(100000, 1000000).ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSessionPassword(Guid sessionID)
		{
			DataTable dt = Query(infoDBConString, "select Password from ExamSession where SessionID = @p0", sessionID);
			// Null both when the session is missing and when no password has been built.
			return dt.Rows.Count > 0 ? dt.Rows[0][0] as string : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetSessionAllReportAnswerPaperNum(string conString, Guid solutionID, ref DataTable sessionDT)
		{
			// One row per session of the solution, with the columns a caller needs to regrade
			// outside the database.
			sessionDT = Query(conString, "select SessionID, StudentNumber, GridReport, StudentAnswer, PaperNum from ExamSession where SolutionID = @p0", solutionID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateGridReport(string conString, Guid SessionID, string report)
		{
			SetColumn(conString, SessionID, "GridReport", report);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SessionCopyByQtype(Guid sID, float cuSum, string cuReport, string cuSA)
		{
			// 按题型复制的成绩、报告和答案写入会话 sID
			if (Query(infoDBConString, "select SessionID from ExamSession where SessionID = @p0", sID).Rows.Count == 0) return false;
			// The existence check above is what lets the method return false, because an update of
			// a missing row would silently do nothing.
			Query(infoDBConString, "update ExamSession set Score = @p1, GridReport = @p2, StudentAnswer = @p3 where SessionID = @p0", sID, cuSum, cuReport, cuSA);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateHandleState(string conString, Guid SessionID, short state)
		{
			SetColumn(conString, SessionID, "HandleState", state);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ExportToAccess(Guid solutionID, string accFilePath)
		{
			// The select order must match the Access table created below, because the insert binds
			// values by position.
			DataTable dt = Query(infoDBConString, "select SessionID, StudentNumber, State, LeftTime, PaperNum, Score, StudentAnswer, GridReport, PaperData from ExamSession where SolutionID = @p0", solutionID);
			using (DbConnection con = OpenAccess(accFilePath))
			{
				DbCommand cmd = con.CreateCommand();
				// The table is created on every export, so the target file must not already hold
				// an ExamSession table.
				cmd.CommandText = "create table ExamSession (SessionID varchar(38), StudentNumber varchar(50), State int, LeftTime float, PaperNum float, Score float, StudentAnswer memo, GridReport memo, PaperData memo)";
				cmd.ExecuteNonQuery();
				// Positional ? markers take the parameters in the order they are added, one per
				// ItemArray value.
				cmd.CommandText = "insert into ExamSession values (?, ?, ?, ?, ?, ?, ?, ?, ?)";
				foreach (DataRow r in dt.Rows)
				{
					cmd.Parameters.Clear();
					foreach (object v in r.ItemArray)
					{
						DbParameter p = cmd.CreateParameter();
						// Guids are stored as text to fit the varchar(38) column.
						p.Value = v is Guid ? v.ToString() : v;
						cmd.Parameters.Add(p);
					}
					cmd.ExecuteNonQuery();
				}
			}
		}

		private static DbConnection OpenAccess(string accFilePath)
		{
			// GetFactory throws if the configured provider name is not registered.
			DbConnection con = DbProviderFactories.GetFactory(AccessProvider).CreateConnection();
			// The connection string always names the Jet 4.0 OLE DB provider, whatever factory
			// created the connection.
			con.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + accFilePath;
			con.Open();
			return con;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InportFromAccess(Guid solutionID, string accFilePath)
		{
			// Any failure, including a missing file, is reported through InportError and not
			// rethrown. Rows inserted before the failure stay in the database.
			try
			{
				if (!File.Exists(accFilePath)) throw new FileNotFoundException("Access 文件不存在", accFilePath);
				DataTable dt = new DataTable();
				using (DbConnection con = OpenAccess(accFilePath))
				{
					DbCommand cmd = con.CreateCommand();
					cmd.CommandText = "select * from ExamSession";
					// The whole Access table is loaded before anything is written, so BeforeInport
					// can report the full count.
					using (DbDataReader reader = cmd.ExecuteReader()) dt.Load(reader);
				}
				BeforeInportEvent be = new BeforeInportEvent();
				be.InportStudentCount = dt.Rows.Count;
				beforeInportHandler?.Invoke(this, be);
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					DataRow r = dt.Rows[i];
					SessionInfo si = new SessionInfo();
					// Each imported row gets a new SessionID and the target solutionID. Fields
					// absent from the Access table, such as TeacherID, keep SessionInfo's
					// defaults.
					si.SessionID = Guid.NewGuid();
					si.SolutionID = solutionID;
					si.StudentNumber = r["StudentNumber"] as string;
					// A NULL in a numeric column makes its Convert call throw, which ends the
					// import through the catch.
					si.State = Convert.ToInt16(r["State"]);
					si.LeftTime = Convert.ToInt64(r["LeftTime"]);
					si.PaperNum = Convert.ToInt64(r["PaperNum"]);
					si.Score = Convert.ToSingle(r["Score"]);
					si.StudentAnswer = r["StudentAnswer"] as string;
					si.GridReport = r["GridReport"] as string;
					si.PaperData = r["PaperData"] as string;
					InsertNewSession(si);
					InportingEvent ie = new InportingEvent();
					ie.ListCount = dt.Rows.Count;
					// The count is 1-based, so after the third of ten rows the handler sees
					// InportCount 3 and ListCount 10.
					ie.InportCount = i + 1;
					inportingHandler?.Invoke(this, ie);
				}
			}
			catch (Exception ex)
			{
				InportErrorEvent ee = new InportErrorEvent();
				// Only the message is passed on, not the exception itself.
				ee.ErrorInfo = ex.Message;
				inportErrorHandler?.Invoke(this, ee);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetHandleSessionFromQuestionID(Guid SolutionID, Guid questionID, ref List<HandleSessionInfo> handleSessionList)
		{
			// Always a new list, empty when no graded answers exist for the question in that
			// solution.
			handleSessionList = new List<HandleSessionInfo>();
			foreach (DataRow r in Query(infoDBConString, "select h.SessionID, h.QuestionID, h.Score, h.Report, h.State from HandleSession h inner join ExamSession s on h.SessionID = s.SessionID where s.SolutionID = @p0 and h.QuestionID = @p1", SolutionID, questionID).Rows)
			{
				HandleSessionInfo hsi = new HandleSessionInfo();
				hsi.SessionID = (Guid)r[0];
				hsi.QuestionID = (Guid)r[1];
				// A NULL Score or State becomes 0. The unboxing needs the columns to be real and
				// smallint when they are not null.
				hsi.Score = r[2] as float? ?? 0;
				hsi.Report = r[3] as string;
				hsi.State = r[4] as short? ?? 0;
				handleSessionList.Add(hsi);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHandleSession(HandleSessionInfo hsi)
		{
			// One row per session and question. Score, Report and State follow the two keys as @p2
			// to @p4.
			Upsert(infoDBConString, "HandleSession", new[] { "SessionID", "QuestionID" }, "Score = @p2, Report = @p3, State = @p4", hsi.SessionID, hsi.QuestionID, hsi.Score, hsi.Report, hsi.State);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetStudentReport(Guid SolutionID, ref List<string> ReportList, ref List<string> StuNumList)
		{
			// Both lists are rebuilt and filled in the same row order, so index i in each belongs
			// to the same session.
			ReportList = new List<string>();
			StuNumList = new List<string>();
			foreach (DataRow r in Query(infoDBConString, "select GridReport, StudentNumber from ExamSession where SolutionID = @p0", SolutionID).Rows)
			{
				ReportList.Add(r[0] as string);
				StuNumList.Add(r[1] as string);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateJKScore(string conString, Guid sID, float sScore)
		{
			// JKScore is one of the columns GetSessionGrade reads back.
			SetColumn(conString, sID, "JKScore", sScore);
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

		/// <summary>
		/// Counts from 1 up to ListCount as each row is inserted.
		/// </summary>
		public int InportCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InportingEvent()
		{
		}
	}
}
