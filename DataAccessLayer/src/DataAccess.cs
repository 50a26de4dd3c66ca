/*
 * Runs SQL Server statements, each on its own connection that is opened and disposed within the
 * call. One overload returns only the affected-row count. The other binds positional values as
 * parameters and returns the result rows in a new DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayer
{
    /// <summary>
    /// 数据库访问类（SQL Server）
    /// </summary>
    public class DataAccess
    {
        private string connectionString;

        /// <summary>
        /// The string is only stored here; it is first used, and so first checked, when a call
        /// builds a SqlConnection from it.
        /// </summary>
        public DataAccess(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// 执行不返回结果的语句，返回受影响的行数
        /// </summary>
        public int Execute(string sql)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                con.Open();
                // The using blocks dispose the command and the connection as soon as the count is
                // returned, even if the statement throws.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行语句并返回结果表；values 依次作为参数 @p0, @p1, ...
        /// </summary>
        public void Execute(string sql, out DataTable dt, params object[] values)
        {
            // dt is assigned before any database work, so if the query throws, the caller's
            // variable still holds the empty table.
            dt = new DataTable();
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                // The connection is never opened explicitly here; Fill opens the closed connection
                // itself and closes it again afterwards.
                new SqlDataAdapter(cmd).Fill(dt);
            }
        }
    }
}
