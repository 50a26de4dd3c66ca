/*
 * Tests ExamSession against the database named by SessionDb.ConString. Sessions are inserted per
 * student, moved through states and scored, and given passwords, files, logs and backups; they are
 * also exported to an Access file and imported again. Instance methods are called on es, while
 * many updates are static calls that take the connection string. xUnit builds a new class instance
 * for each test, so every test gets fresh solution and teacher IDs and its rows stay apart from
 * those of other tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataAccessLayer;
using Session;
using Xunit;

public class SessionTests
{
    private readonly string con = SessionDb.ConString;
    private readonly ExamSession es = new ExamSession(SessionDb.ConString);
    private readonly Guid solution = Guid.NewGuid(), teacher = Guid.NewGuid();

    /// <summary>
    /// Builds one session per student number, each with 3600 seconds left, and inserts them; the
    /// call writes each new SessionID back into its list entry.
    /// </summary>
    private List<SessionInfo> Insert(params string[] students)
    {
        List<SessionInfo> sil = students.Select(n => new SessionInfo { SolutionID = solution, TeacherID = teacher, StudentNumber = n, LeftTime = 3600 }).ToList();
        es.InsertNewSessions(ref sil, false);
        return sil;
    }

    [Fact]
    public void SessionRecordIsInsertedListedReadUpdatedAndDeleted()
    {
        List<SessionInfo> sil = Insert("S1", "S2", "S3");
        Assert.All(sil, si => Assert.NotEqual(Guid.Empty, si.SessionID));
        List<SessionInfo> listed = null;
        es.GetSessionList(ref listed, teacher, solution);
        Assert.Equal(new[] { "S1", "S2", "S3" }, listed.Select(si => si.StudentNumber).OrderBy(n => n));

        SessionInfo s = sil[1];
        s.State = 1;
        s.ClientIP = "127.0.0.1";
        s.PaperData = "paper";
        es.UpdateSession(s, true);
        // Reading back by SessionID alone returns the changed fields, the untouched LeftTime and a
        // StartTime within five minutes of now.
        SessionInfo back = new SessionInfo { SessionID = s.SessionID };
        es.GetSession(ref back);
        Assert.Equal("S2", back.StudentNumber);
        Assert.Equal(1, back.State);
        Assert.Equal("paper", back.PaperData);
        Assert.Equal(3600, back.LeftTime);
        Assert.True(Math.Abs((DateTime.Now - back.StartTime).TotalMinutes) < 5);

        // With false only part of the list is removed, leaving one of the three sessions; with
        // true the rest go and the count falls to 0.
        es.DeleteSession(ref sil, false);
        int count = 0;
        es.GetSessionCount(solution, ref count);
        Assert.Equal(1, count);
        es.DeleteSession(ref sil, true);
        es.GetSessionCount(solution, ref count);
        Assert.Equal(0, count);
    }

    [Fact]
    public void ExamInProgressRoundTrips()
    {
        Guid id = Insert("S1")[0].SessionID;
        ExamSession.UpdateAnswer(con, id, "ABCD");
        long left = 1200;
        // Stores 1200 as the time left and reads it back through the same ref.
        ExamSession.UpdateGetLeftTime(con, id, ref left);
        Assert.Equal(1200, left);
        ExamSession.UpdateStudentContent(con, id, new byte[] { 1, 2, 3 });
        ExamSession.UpdateGridReport(con, id, "report");
        bool unSubmited = false;
        // The session counts as unsubmitted until its state is set to 2.
        ExamSession.GetStudentCondition(con, id, ref unSubmited);
        Assert.True(unSubmited);
        ExamSession.UpdateState(con, id, 2);
        ExamSession.GetStudentCondition(con, id, ref unSubmited);
        Assert.False(unSubmited);

        byte[] package = null;
        string grid = null, answer = null, paper = null;
        ExamSession.GetSessionExamInfo(con, id, ref package, ref grid, ref answer, ref paper);
        Assert.Equal(new byte[] { 1, 2, 3 }, package);
        Assert.Equal("report", grid);
        Assert.Equal("ABCD", answer);
        // Paper stays null because PaperData was never set for this session.
        Assert.Null(paper);
    }

    [Fact]
    public void FiguresCountStatesAndScores()
    {
        List<SessionInfo> sil = Insert("S1", "S2", "S3", "S4");
        ExamSession.UpdateState(con, sil[0].SessionID, 1);
        ExamSession.UpdateState(con, sil[1].SessionID, 2);
        ExamSession.UpdateState(con, sil[2].SessionID, 2);
        // Scores become 10, 20, 30 and 40, giving max 40, min 10 and average 25; the single custom
        // grade of 80 gives avgPs 80.
        for (int i = 0; i < 4; i++) ExamSession.UpdateScore(con, sil[i].SessionID, 10 * (i + 1));
        ExamSession.UpdateSesCusGrade(con, sil[0].SessionID, 80);
        int examing = 0, over = 0, waiting = 0;
        es.GetSessionStateCount(solution, ref examing, ref over, ref waiting);
        // States 1, 2 and 2, plus one session never set, give one examining, two over and one
        // waiting.
        Assert.Equal(new[] { 1, 2, 1 }, new[] { examing, over, waiting });
        float max = 0, min = 0, avg = 0, avgPs = 0;
        es.GetSessionScoreCount(solution, ref max, ref min, ref avg, ref avgPs);
        Assert.Equal(new[] { 40f, 10f, 25f, 80f }, new[] { max, min, avg, avgPs });
    }

    [Fact]
    public void PasswordsOnlyForSessionsWithoutOneWhenOnlyNull()
    {
        List<SessionInfo> sil = Insert("S1", "S2");
        es.BuildSessionPassword(sil[0].SessionID);
        string first = es.GetSessionPassword(sil[0].SessionID);
        Assert.Equal(6, first.Length);
        // With true only sessions lacking a password get one, so just S2 is counted and S1 keeps
        // its first six-character password.
        Assert.Equal(1, es.BuildeSessionPassword(solution, true));
        Assert.Equal(first, es.GetSessionPassword(sil[0].SessionID));
        Assert.NotNull(es.GetSessionPassword(sil[1].SessionID));
        // With false both sessions get new passwords.
        Assert.Equal(2, es.BuildeSessionPassword(solution, false));
    }

    [Fact]
    public void CheckStudentSessionTellsWhetherTheStudentHasOne()
    {
        Guid id = Insert("S1")[0].SessionID;
        ExamSession.UpdateState(con, id, 1);
        Guid found;
        short state;
        Assert.True(es.CheckStudentSession(solution, "S1", out found, out state));
        Assert.Equal(id, found);
        Assert.Equal(1, state);
        Assert.False(es.CheckStudentSession(solution, "nobody", out found, out state));
        Assert.Equal(Guid.Empty, found);
    }

    [Fact]
    public void TeacherAssignedToSelectedRowsMarksAndGrades()
    {
        string name = "Solution " + solution;
        DataTable dt;
        // The handling grids look sessions up by solution name, so a Solution row carrying the
        // test's ID is written first.
        new DataAccess(con).Execute("insert into Solution (SolutionID, SolutionName, UseMode) values (@p0, @p1, 1)", out dt, solution, name);
        List<SessionInfo> sil = Insert("S1", "S2", "S3");
        DataTable grid = null;
        es.GetHandleGrid(name, 0, 0, ref grid);
        Form form = new Form();
        DataGridView dgv = new DataGridView { DataSource = grid };
        form.Controls.Add(dgv);
        // Showing the form lets the grid build its rows from the bound table, so those rows can be
        // selected.
        form.Show();
        dgv.ClearSelection();
        dgv.Rows[0].Selected = dgv.Rows[2].Selected = true;
        Guid marker = Guid.NewGuid();
        // Writes the marker teacher ID onto the two selected rows, taking the IDs from their
        // SessionID column; the teacher grid then holds exactly those two rows.
        es.UpdateHandleTeacherID(dgv.SelectedRows, "SessionID", marker, "assigned");
        es.GetHandleGridTeacher(name, 0, 0, marker, ref grid);
        Assert.Equal(new[] { dgv.Rows[0].Cells["SessionID"].Value, dgv.Rows[2].Cells["SessionID"].Value }.OrderBy(v => v), grid.Rows.Cast<DataRow>().Select(r => r["SessionID"]).OrderBy(v => v));
        string firstStudent = (string)dgv.Rows[0].Cells["StudentNumber"].Value;
        // This overload adds a filter of column, value and operator, here StudentNumber equal to
        // the first row's student.
        es.GetHandleGridTeacher(name, 0, 0, marker, "StudentNumber", firstStudent, "=", ref grid);
        Assert.Equal(firstStudent, Assert.Single(grid.Rows.Cast<DataRow>())["StudentNumber"]);
        form.Close();

        List<string> grades = null;
        ExamSession.TeacherGradeGet(con, sil[0].SessionID, ref grades);
        Assert.Empty(grades);
        Guid gradeID = Guid.NewGuid();
        ExamSession.TeacherGradeUpdate(con, sil[0].SessionID, gradeID, 1, "good");
        // The second update reuses gradeID, so it replaces the first grade and only "better" is
        // listed.
        ExamSession.TeacherGradeUpdate(con, sil[0].SessionID, gradeID, 2, "better");
        ExamSession.TeacherGradeGet(con, sil[0].SessionID, ref grades);
        Assert.Equal(new[] { "better" }, grades);
    }

    [Fact]
    public void ReportsOfASolution()
    {
        List<SessionInfo> sil = Insert("S1", "S2");
        ExamSession.UpdateGridReport(con, sil[0].SessionID, "R1");
        ExamSession.UpdateGridReport(con, sil[1].SessionID, "R2");
        List<string> reports = null, numbers = null;
        es.GetStudentReport(solution, ref reports, ref numbers);
        // Reports and student numbers come back as parallel lists, and zipping pairs each report
        // with its student.
        Assert.Equal(new[] { "R1:S1", "R2:S2" }, reports.Zip(numbers, (r, n) => r + ":" + n).OrderBy(x => x));
    }

    [Fact]
    public void FilesLogsAndWorkDataRoundTrip()
    {
        Guid id = Insert("S1")[0].SessionID;
        SessionFile sf = new SessionFile { SessionID = id, StudentNumber = "S1", FileName = "a.doc" };
        ExamSession.SessionFileEdit(con, sf, new byte[] { 1 });
        // A second edit of the same file replaces its content.
        ExamSession.SessionFileEdit(con, sf, new byte[] { 2, 3 });
        byte[] content = null;
        ExamSession.SessionFileGet(con, sf, ref content);
        Assert.Equal(new byte[] { 2, 3 }, content);
        // Deleting by session and student removes the file, so the next read gives null.
        es.SessionFileDel(id, "S1");
        ExamSession.SessionFileGet(con, sf, ref content);
        Assert.Null(content);

        StuTLog log = new StuTLog { SessionID = id, StudentNumber = "S1", LogContent = "login" };
        ExamSession.STLogUpdate(con, log);
        // The log text and its attached file are stored by separate calls and read back together.
        ExamSession.STLogUpdateFile(con, log, new byte[] { 9 });
        string text = null;
        byte[] file = null;
        ExamSession.STLogGetFile(con, log, ref text, ref file);
        Assert.Equal("login", text);
        Assert.Equal(new byte[] { 9 }, file);

        ExamSession.UpdateStudentContent(con, id, new byte[] { 7, 7 });
        // Keeps a copy of the current work data {7,7}; the later overwrite with {8} doesn't reach
        // that copy, and WorkDataGet returns it.
        es.WorkDataBackup(id);
        ExamSession.UpdateStudentContent(con, id, new byte[] { 8 });
        SessionInfo si = new SessionInfo();
        es.WorkDataGet(id, ref si);
        Assert.Equal(new byte[] { 7, 7 }, si.Package);
        // Discarding the work data leaves Package null.
        ExamSession.WorkDataThrow(con, id);
        es.WorkDataGet(id, ref si);
        Assert.Null(si.Package);
    }

    [Fact]
    public void ExportToAccessThenImportIntoAnotherSolution()
    {
        List<SessionInfo> sil = Insert("S1", "S2", "S3");
        ExamSession.UpdateAnswer(con, sil[1].SessionID, "B");
        string file = Path.GetTempFileName();
        File.Delete(file);
        // Writes the solution's sessions to a new Access file at a path that does not exist yet.
        es.ExportToAccess(solution, file);

        Guid other = Guid.NewGuid();
        int before = 0, last = 0, calls = 0;
        string error = null;
        es.BeforeInport += (s, e) => before = e.InportStudentCount;
        // Each Inporting call reports the running count against the total of 3 records.
        es.Inporting += (s, e) => { calls++; last = e.InportCount; Assert.Equal(3, e.ListCount); };
        es.InportError += (s, e) => error = e.ErrorInfo;
        es.InportFromAccess(other, file);
        Assert.Null(error);
        // BeforeInport announces 3 students, and Inporting fires once per record, the last time
        // with count 3.
        Assert.Equal(new[] { 3, 3, 3 }, new[] { before, calls, last });
        DataTable dt = null;
        ExamSession.GetSessionAllReportAnswerPaperNum(con, other, ref dt);
        // Imported rows land under the other solution ID and keep each student's answer.
        Assert.Equal(new[] { "S1:", "S2:B", "S3:" }, dt.Rows.Cast<DataRow>().Select(r => r["StudentNumber"] + ":" + r["StudentAnswer"]).OrderBy(x => x));

        // A missing file raises InportError and causes no further Inporting calls.
        es.InportFromAccess(Guid.NewGuid(), file + ".missing");
        Assert.NotNull(error);
        Assert.Equal(3, calls);
    }
}
