using System;
using System.Data;
using DataAccessLayer;
using System.IO;
using Individuation;
using OfficeLib;
using Session;
using ValrelioState;

// Example: calls the library jobs against a started SQL Server (or its stand-in) and prints what comes back.
// Arguments: SERVER (e.g. "127.0.0.1,PORT;User ID=sa;Password=x;Database=DreamTB") SUBJECT CERT KEY STUDENT LEFTTIME
static class Program
{
    static void Main(string[] args)
    {
        string server = args[0], conString = "Data Source=" + server;

        GTPDBManager gtp = new GTPDBManager(server);
        gtp.CheckVALRELIO();
        gtp.SetGTPSL(true, args[1]);
        bool has = false;
        string subject = null;
        gtp.GetGTPSL(ref has, ref subject);
        Console.WriteLine("status: Has={0} subject={1}", has, subject);

        DataAccess da = new DataAccess(conString);
        DataTable dt;
        da.Execute("if not exists (select * from [DreamTB]..sysobjects where id = object_id(N'[WebStdCert]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) create table [WebStdCert]([CertType] [smallint] not null, [Cert] [bigint] not null)");
        da.Execute("delete from [WebStdCert] where [CertType] = 1; insert into [WebStdCert]([CertType], [Cert]) values (1, @p0)", out dt, long.Parse(args[2]));
        byte[] cert = null, key = BitConverter.GetBytes(long.Parse(args[3]));
        VALRELIOIndividuation.GetIndividuation(conString, 1, ref cert);
        VALRELIOIndividuation.SetIndividuation(conString, 1, ref key);
        Console.WriteLine("cert: {0}", BitConverter.ToString(cert));
        Console.WriteLine("masked key: {0}", BitConverter.ToString(key));

        string work = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid() + ".doc");
        OfficeVarSetting office = new OfficeVarSetting(Question.QuestionGroupType.QGT_WORD);
        Console.WriteLine("InitFile: {0}", office.InitFile("", work, true));
        office.SetWordAttribute(args[1]);
        Console.WriteLine("Word attribute {0}: {1}, other: {2}", args[1], office.GetWordAttribute(args[1]), office.GetWordAttribute("other"));
        office.SetExcelAttribute(args[1]);
        Console.WriteLine("Excel sheet {0}: {1}, other: {2}", args[1], office.GetExcelAttribute(args[1]), office.GetExcelAttribute("other"));
    

        da.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "Session.sql")));
        ExamSession es = new ExamSession(conString);
        SessionInfo si = new SessionInfo { SessionID = Guid.NewGuid(), SolutionID = Guid.NewGuid(), StudentNumber = args[4] };
        es.InsertNewSession(si);
        ExamSession.UpdateState(conString, si.SessionID, 1);
        ExamSession.UpdateLeftTime(conString, si.SessionID, long.Parse(args[5]));
        es.GetSession(ref si);
        Console.WriteLine("session {0}: student {1}, state {2}, left time {3}", si.SessionID, si.StudentNumber, si.State, si.LeftTime);

        string mdb = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid() + ".mdb");
        es.ExportToAccess(si.SolutionID, mdb);
        es.BeforeInport += (s, e) => Console.WriteLine("BeforeInport: {0} students", e.InportStudentCount);
        es.Inporting += (s, e) => Console.WriteLine("Inporting: {0} of {1}", e.InportCount, e.ListCount);
        es.InportError += (s, e) => Console.WriteLine("InportError: {0}", e.ErrorInfo);
        es.InportFromAccess(Guid.NewGuid(), mdb);
    }
}
