/*
 * Checks the console program end to end by starting its built assembly under dotnet with one job
 * word, then comparing what it prints and the rows left in test.Person with expected values. Run
 * drives each process, and GetPerson and CountPersons read the table back through MySqlHelper with
 * the program's own connection string.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using SimpleConsoleApp.Data;
using Xunit;

namespace SimpleConsoleApp.Tests
{
    /// <summary>
    /// Runs the built program as a user does, with no standard input, against the local test database.
    /// The tests share the database, so they stay in one class and run one after another.
    /// </summary>
    public class ProgramTests
    {
        private static readonly string strProgram = Path.Combine(AppContext.BaseDirectory, "SimpleConsoleApp.dll");
        /// <summary>
        /// OpenExeConfiguration with a path loads that path plus ".config", so the tests use the
        /// same "MySqlConnString" entry the program reads.
        /// </summary>
        private static readonly string strSqlConn = ConfigurationManager.OpenExeConfiguration(strProgram).ConnectionStrings.ConnectionStrings["MySqlConnString"].ConnectionString;

        private static string Run(string job)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" {1}", strProgram, job));
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                // Closing input at once makes any read of standard input by the program see end of
                // stream instead of waiting.
                process.StandardInput.Close();
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                // Carriage returns are removed so the expected strings can use "\n" alone on every
                // platform.
                return output.Replace("\r", string.Empty);
            }
        }

        private static Person GetPerson(int id)
        {
            return MySqlHelper.QueryForObject<Person>("GetSimplePersonById", CommandType.StoredProcedure, strSqlConn, "v_Id", id);
        }

        private static long CountPersons()
        {
            // With no parameters and addPrefix false, the text goes as written; Convert.ToInt64
            // accepts whatever numeric type the scalar comes back as.
            return Convert.ToInt64(MySqlHelper.ExecuteScalar(strSqlConn, "SELECT COUNT(*) FROM test.Person", CommandType.Text, new MySql.Data.MySqlClient.MySqlParameter[0], false));
        }

        [Fact]
        public void BatchAddInsertsTheListThenTheTableAgain()
        {
            string output = Run(string.Empty);

            Assert.Contains("truncate test.person end.\n10000\n10000\nEnd Test.", output);
            Assert.Equal(20000, CountPersons());
            // After the truncate and two inserts of 10000, id 10001 is the first row of the second
            // insert.
            Assert.Equal("this is test person 1 ", GetPerson(10001).Remark);
            // An empty DataTable takes BatchInsert's early return, so 0 comes back without any SQL
            // being built or sent.
            Assert.Equal(0, MySqlHelper.BatchInsert("test.Person", new string[] { "FirstName" }, new DataTable(), strSqlConn));
        }

        [Fact]
        public void AddPrintsIdsOneToThirty()
        {
            string output = Run("add");

            for (int id = 1; id <= 30; id++)
            {
                Assert.Contains(string.Format("added person id is:{0}\n", id), output);
            }
            Assert.Equal(30, CountPersons());
        }

        [Fact]
        public void GetPrintsTheNameOfPersonOne()
        {
            Run("add");

            Assert.Contains("the person name is:alex brown", Run("get"));
        }

        [Fact]
        public void GetOnEmptyTablePrintsNoName()
        {
            MySqlHelper.ExecuteNonQuery(strSqlConn, "CleanPersons", CommandType.StoredProcedure);

            string output = Run("get");

            Assert.DoesNotContain("the person name is", output);
            Assert.Contains("End Test.", output);
        }

        [Fact]
        public void UpdateChangesPersonOne()
        {
            Run("add");

            string output = Run("update");

            Assert.Contains("update affect rows:30\nupdate affect rows:1\nupdate affect rows:1\nupdate a person,id is:1\nupdate affect rows:1\n", output);
            Person person = GetPerson(1);
            Assert.Equal(25, person.Age);
            Assert.Equal(0, person.State);
            Assert.Equal("this is a simple update person test", person.Remark);
        }

        [Fact]
        public void DeleteRemovesDuplicatesThenLeavesOnePerson()
        {
            Run("add");

            string output = Run("delete");

            Assert.Contains("we delete 9 records.", output);
            // Splitting gives one more piece than there are markers, e.g. three pieces for two, so
            // this counts exactly ten single-row deletes.
            Assert.Equal(10, output.Split("delete affect rows:1").Length - 1);
            Assert.Contains("the return autoincrement id is :1", output);
            Assert.Equal(1, CountPersons());
            Assert.Equal(1, GetPerson(1).Id);
        }
    }
}
