-- 考试会话数据库结构（信息集数据库）：只含 ExamSession 用到的表和列
if not exists (select * from sysobjects where id = object_id(N'[Solution]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [Solution]([SolutionID] [uniqueidentifier] not null primary key, [SolutionName] [nvarchar] (100) null, [UseMode] [int] not null);
if not exists (select * from sysobjects where id = object_id(N'[Student]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [Student]([StudentNumber] [nvarchar] (50) not null primary key, [Name] [nvarchar] (50) null, [Class] [nvarchar] (50) null);
if not exists (select * from sysobjects where id = object_id(N'[ExamSession]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [ExamSession](
[SessionID] [uniqueidentifier] not null primary key,
[SolutionID] [uniqueidentifier] not null,
[TeacherID] [uniqueidentifier] null,
[StudentNumber] [nvarchar] (50) null,
[State] [smallint] not null,
[HandleState] [smallint] not null,
[LeftTime] [bigint] not null,
[PaperNum] [bigint] not null,
[ClientIP] [nvarchar] (50) null,
[ClientName] [nvarchar] (50) null,
[Score] [real] not null,
[StudentAnswer] [ntext] null,
[GridReport] [ntext] null,
[HandleReport] [ntext] null,
[PaperData] [ntext] null,
[StartTime] [datetime] null,
[CusGrade] [real] null,
[JKScore] [real] null,
[Password] [nvarchar] (20) null,
[HandleTeacherID] [uniqueidentifier] null,
[ProcessInfo] [nvarchar] (200) null,
[Package] [image] null,
[WorkData] [image] null);
if not exists (select * from sysobjects where id = object_id(N'[TeacherGrade]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [TeacherGrade]([SessionID] [uniqueidentifier] not null, [GradeID] [uniqueidentifier] not null, [GradeState] [int] null, [GradeResult] [ntext] null);
if not exists (select * from sysobjects where id = object_id(N'[HandleSession]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [HandleSession]([SessionID] [uniqueidentifier] not null, [QuestionID] [uniqueidentifier] not null, [Score] [real] null, [Report] [ntext] null, [State] [smallint] null);
if not exists (select * from sysobjects where id = object_id(N'[SessionFile]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [SessionFile]([SessionID] [uniqueidentifier] not null, [StudentNumber] [nvarchar] (50) not null, [FileName] [nvarchar] (260) not null, [FileContent] [image] null);
if not exists (select * from sysobjects where id = object_id(N'[StuTLog]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
create table [StuTLog]([SessionID] [uniqueidentifier] not null, [StudentNumber] [nvarchar] (50) not null, [LogContent] [ntext] null, [LogFile] [image] null);
