/*
 * Holds database connection settings as public string fields with no behavior; a default instance
 * leaves every field null.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using DiskIO;

namespace Confige
{
    /// <summary>
    /// 基础配置文件，包括注册表中的公用数据
    /// </summary>
    public struct BaseConfigeStruct
    {
        /// <summary>
        /// 信息集数据库连接字符串
        /// </summary>
        public string InfoDatabaseConnectionString;

        /// <summary>
        /// 题库数据库连接字符串
        /// </summary>
        public string QuestionDatabaseConnectionString;

        /// <summary>
        /// 连接字符串-数据源
        /// </summary>
        public string ConnectionString_DataSource;

        /// <summary>
        /// 连接字符串-连接字符
        /// </summary>
        public string ConnectionString_Value;

        /// <summary>
        /// Name, user name and password of the info-set database, kept separately from its full
        /// connection string above.
        /// </summary>
        public string InfoDatabase_Name;
        public string InfoDatabase_UserName;
        public string InfoDatabase_Password;
        /// <summary>
        /// The same three values for the question-bank database.
        /// </summary>
        public string QuestionDatabase_Name;
        public string QuestionDatabase_UserName;
        public string QuestionDatabase_Password;
    }
}
