/*
 * Keeps one flag-and-value record in the SQL Server table VALRELIO001, and lets callers create the
 * table, empty it, and read or write the record. Each method opens its own DataAccess on the
 * stored connection string and sends one SQL batch, so calls share only that string and the
 * database name. CheckVALRELIO creates the table when it is missing and should run before the
 * getters and setters, which query the table directly. The setters insert a row when the table is
 * empty and otherwise update every row, while the getters read only the first row.
 */
using DataAccessLayer;
using System;
using System.Data;

namespace ValrelioState
{
    public class GTPDBManager
    {
        private String connectionString;//GTP数据库连结字符串
        private string databaseName = "";//GTP数据库SQLServer名称
        public GTPDBManager(String InfoDBConnectionString)
        {
            // The argument is the server part of the connection string; ClearGTPDB looks for the
            // table in DreamTB, the database that CheckVALRELIO checks.
            connectionString = "server=" + InfoDBConnectionString;
            databaseName = "DreamTB";
        }
        public void CheckVALRELIO()
        {
            DataAccess dataAccess = new DataAccess(connectionString);

            String sql = "";
            //检查GTP001【InfoTB】数据表是否存在--------------
            sql = "if  not exists (select * from [DreamTB]..sysobjects where id = object_id(N'[VALRELIO001]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) ";
            // Has is required; subjectValue holds up to 20 characters and may be null.
            sql += " create table [VALRELIO001](";
            sql += "[Has] [bit] not null,";
            sql += "[subjectValue] [varchar] (20) null";
            sql += ") ";

            dataAccess.Execute(sql);
        }

        #region 清除GTP数据库数据表记录
        public void ClearGTPDB()
        {
            DataAccess dataAccess = new DataAccess(connectionString);
            string sql = "";
            sql +=      "IF EXISTS";
            // Doubling any ] keeps the name inside its bracketed identifier; a null name becomes
            // empty.
            sql +=      "(SELECT * FROM [" + (databaseName ?? "").Replace("]", "]]") + "]..sysobjects ";
            sql +=      "WHERE id = object_id(N'[VALRELIO001]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) ";
            sql += "BEGIN ";
            // Removes every row, so the next SetGTPSL or SetHasGTPSL inserts a fresh record.
            sql += "	truncate table [VALRELIO001]";
            sql += "END ";
            dataAccess.Execute(sql);
        }
        #endregion
        //获取GTPBSL的信息
        public void GetGTPSL(ref Boolean Has,ref string subjectValue)
        { 
            try
            {
                DataAccess dataAccess = new DataAccess(connectionString);
                string sql = "select top 1 [Has],[subjectValue] from [VALRELIO001] ";
                DataTable dt;
                dataAccess.Execute(sql, out dt);

                // With no rows, Has and subjectValue keep the values the caller passed in.
                if (dt.Rows.Count > 0)
                {
                    // The cast relies on the column being declared not null.
                    Has = (Boolean)dt.Rows[0]["Has"];
                    subjectValue = dt.Rows[0]["subjectValue"].ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

       //表 VALRELIO001 是否存在记录
        private Boolean IsExistVALRELIO001()
        {
            DataAccess dataAccess = new DataAccess(connectionString);

            String sql = "select 1 from [VALRELIO001] ";
            DataTable dt;
            dataAccess.Execute(sql, out dt);
            // Any row at all counts as a yes.
            if (dt.Rows.Count > 0)
            { return true; }
            else { return false; }
        }
        //增GTPSL的记录
        private void AddGTPSL(Boolean Has, string subjectValue)
        {
            DataAccess dataAccess = new DataAccess(connectionString);

            string sql = "";
            sql = "insert [VALRELIO001]([Has],[subjectValue]) values ('";
            // Has.ToString() gives the quoted text 'True' or 'False', which SQL Server converts to
            // bit 1 or 0.
            sql += Has.ToString() + "','";
            // Example: O'Neil is sent as 'O''Neil'; a null value is stored as an empty string, not
            // NULL.
            sql += (subjectValue ?? "").Replace("'", "''") + "')";
            dataAccess.Execute(sql);
        }
        //设GTPSL的信息
        public void SetGTPSL(Boolean Has, string subjectValue)
        {
            DataAccess dataAccess = new DataAccess(connectionString);

            // An update on an empty table would change nothing, so the first write must insert.
            if (IsExistVALRELIO001() == false)   //当了避免出错  预先添加一条记录
            {
                AddGTPSL(Has, subjectValue);
            }
            else
            {
                // With no WHERE clause every row gets the new values. Example: SetGTPSL(true,
                // "A1") sets Has = 1 and subjectValue = 'A1'.
                String sql = "update [VALRELIO001] set [Has] = " + ((Has == true) ? 1 : 0);
                sql += ",[subjectValue] = '" + (subjectValue ?? "").Replace("'", "''") + "'";
                dataAccess.Execute(sql);
            }
        }

        //获取GTPBHas的信息
        public void GetVALRELIOHas(ref Boolean Has)
        {
            try
            {
                DataAccess dataAccess = new DataAccess(connectionString);
                string sql = "select top 1 [Has] from [VALRELIO001] ";
                DataTable dt;
                dataAccess.Execute(sql, out dt);

                // With no rows, Has keeps the caller's value.
                if (dt.Rows.Count > 0)
                {
                    Has = (Boolean)dt.Rows[0]["Has"];
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        //设GTPBHas的信息
        public void SetHasGTPSL(Boolean Has)
        {
            DataAccess dataAccess = new DataAccess(connectionString);

            if (IsExistVALRELIO001() == false)   //当了避免出错  预先添加一条记录
            {
                // The first write stores an empty subjectValue alongside the flag.
                AddGTPSL(Has, "");
            }
            else
            {
                // Only Has changes; subjectValue keeps whatever is already stored.
                String sql = "update [VALRELIO001] set [Has] = " + ((Has == true) ? 1 : 0);
                dataAccess.Execute(sql);
            }
        }
    }
}
