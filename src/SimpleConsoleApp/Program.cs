/*
 * Console test driver that runs one MySqlHelper operation set against a MySQL Person table, chosen
 * by the first command-line argument. Each test reads the shared connection string strSqlConn and
 * calls stored procedures or parameterised SQL through MySqlHelper, printing returned ids or
 * affected-row counts. TestAdd and TestBatchAdd empty the table through CleanPersons before
 * inserting. TestGet and TestUpdate look up id 1, so they only find a row after an add run has
 * filled the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using SimpleConsoleApp.Data;

namespace SimpleConsoleApp
{
    class Program
    {
        /// <summary>
        /// Read once during type initialisation from the MySqlConnString entry in the application
        /// config; if that entry is missing, the indexer returns null and the first use of Program
        /// fails with a TypeInitializationException.
        /// </summary>
        private readonly static string strSqlConn = ConfigurationManager.ConnectionStrings["MySqlConnString"].ConnectionString;

        /// <summary>
        /// Dispatches on args[0]: for example "get" runs TestGet, while no argument or any
        /// unrecognised word falls through to TestBatchAdd.
        /// </summary>
        static void Main(string[] args)
        {
            Console.WriteLine("Start test...");

            //the first argument picks the job
            switch (0 < args.Length ? args[0] : string.Empty)
            {
                case "add":
                    TestAdd();
                    break;
                case "get":
                    TestGet();
                    break;
                case "update":
                    TestUpdate();
                    break;
                case "delete":
                    TestDelete();
                    break;
                default:
                    TestBatchAdd();
                    break;
            }

            Console.WriteLine("End Test.");

            // Blocks until input arrives so the console output stays visible after the test
            // finishes.
            Console.Read();
        }


        #region test add

        /// <summary>
        /// Inserts 30 rows one at a time through two stored procedures, printing the scalar each
        /// call returns as the new id.
        /// </summary>
        private static void TestAdd()
        {
            //truncate data first
            Console.WriteLine("Before add,truncate all persons:");
            // Clearing first lets the ids printed below start from a known empty table.
            MySqlHelper.ExecuteNonQuery(strSqlConn, "CleanPersons", CommandType.StoredProcedure);
            Console.WriteLine("truncate test.person end.");

            Console.WriteLine("add a person:");
            // These names carry no v_ prefix and feed AddSimplePerson, whereas AddPerson below is
            // given v_-prefixed names.
            string[] paramNames = new string[] { "FirstName", "LastName", "Age", "CreateDate", "UpdateDate", "State", "Remark" };
            object[] paramValues = new object[] { "alex", "brown", 28, DateTime.Now, DateTime.Now, 1, "this is a simple add person test" };

            object resultId = 0;

            // The same values are sent ten times, so ten rows share the first name "alex".
            for (int i = 0; i < 10; i++)
            {
                resultId = MySqlHelper.ExecuteScalar(strSqlConn, "AddSimplePerson", CommandType.StoredProcedure
                    , MySqlHelper.PrepareParameters(paramNames, paramValues)
                    , false);   //not add parameter prefix!!

                Console.WriteLine("added person id is:{0}", resultId);
            }

            // i runs from 1 to 20, giving first names alex1 through alex20.
            for (int i = 1; i < 21; i++)
            {
                paramNames = new string[] { "v_FirstName", "v_LastName", "v_Age", "v_CreateDate", "v_UpdateDate", "v_State", "v_Remark" };
                paramValues = new object[] { "alex" + i.ToString(), "brown", 26, DateTime.Now, DateTime.Now, 1, string.Format("this is {0} diffrent name simple add person test", i.ToString()) };

                resultId = MySqlHelper.ExecuteScalar(strSqlConn, "AddPerson", CommandType.StoredProcedure
                    , MySqlHelper.PrepareParameters(paramNames, paramValues)
                    , false);   //not add parameter prefix!!

                Console.WriteLine("added person id is:{0}", resultId);
            }

        }


        /// <summary>
        /// 需要注意：
        ///        1.我们对字段的插入不可以做任何函数的修改
        ///        2.字段名需要和Person对象的属性名对应(大小写也不能区分)
        /// </summary>
        private static void TestBatchAdd()
        {
            //truncate data first
            Console.WriteLine("Before batch add,truncate all persons:");
            MySqlHelper.ExecuteNonQuery(strSqlConn, "CleanPersons", CommandType.StoredProcedure);
            Console.WriteLine("truncate test.person end.");


            // Doubles as the column list for both bulk inserts below.
            string[] paramNames = new string[] { "FirstName", "LastName", "Age", "CreateDate", "UpdateDate", "State", "Remark" };

            List<Person> list = new List<Person>();
            Person person=null;
            // Builds 10000 objects in memory before a single insert call; FirstName runs from
            // alex0 to alex9999.
            for (int i = 0; i < 10000; i++)
            {
                person = new Person();

                person.FirstName = string.Format("alex{0}", i.ToString());
                person.LastName = "brown";
                person.Age = 28;
                person.CreateDate = DateTime.Now;
                person.UpdateDate = DateTime.Now;
                person.State = 1;
                // Uses i + 1, so remarks run from "test person 1" to "test person 10000" while the
                // names start at alex0.
                person.Remark = string.Format("this is test person {0} ", (i + 1));

                list.Add(person);
            }

            // Sends the whole list with the column list; the printed value is the affected-row
            // count the helper returns.
            int affectRows = MySqlHelper.BatchInsert<Person>("test.Person", paramNames, list, strSqlConn);
            Console.WriteLine(affectRows);

            // Reads rows back through the GetPersons procedure into a DataTable.
            DataTable dt = MySqlHelper.QueryForDataTable("GetPersons", CommandType.StoredProcedure, strSqlConn);

            // The DataTable overload inserts those returned rows back into test.Person with the
            // same columns, so the table ends up holding them a second time.
            affectRows = MySqlHelper.BatchInsert("test.Person", paramNames, dt, strSqlConn);

            Console.WriteLine(affectRows);
        }

        #endregion


        #region test get

        /// <summary>
        /// Fetches a single row through GetSimplePersonById, binding v_Id to 1.
        /// </summary>
        private static void TestGet()
        {
            int id = 1;   

            //get a person 
            Person result = MySqlHelper.QueryForObject<Person>("GetSimplePersonById", CommandType.StoredProcedure
                                            , strSqlConn
                                            , "v_Id", id);

            // A null result means no row matched, and nothing is printed.
            if (null != result)
            {
                Console.WriteLine("the person name is:{0} {1}", result.FirstName, result.LastName);
            }
        }
        #endregion

        #region test update

        /// <summary>
        /// Runs three text-SQL updates on id 1, then pauses, then does a full stored-procedure
        /// update of the same row.
        /// </summary>
        private static void TestUpdate()
        {
            int id = 1;   

            string sql = "UPDATE test.Person SET Age=Age,UpdateDate=NOW() WHERE Id=Id;";

            string[] paramNames = new string[]{"Age","Id"};
            object[] paramValues = new object[] { 25,id };

            int affectRows = MySqlHelper.ExecuteNonQuery(strSqlConn, sql, CommandType.Text, MySqlHelper.PrepareParameters(paramNames, paramValues));

            Console.WriteLine("update affect rows:{0}", affectRows);

            // Here the SQL placeholders @v_Age and @v_Id match the v_-prefixed names passed in
            // paramNames.
            sql = "UPDATE test.Person SET Age=@v_Age,UpdateDate=NOW() WHERE Id=@v_Id;";

            paramNames = new string[] { "v_Age", "v_Id" };
            paramValues = new object[] { 25, id };

            affectRows = MySqlHelper.ExecuteNonQuery(strSqlConn, sql, CommandType.Text, MySqlHelper.PrepareParameters(paramNames, paramValues));

            Console.WriteLine("update affect rows:{0}", affectRows);


            // Increments Age in SQL itself, so only the id needs binding; each run raises the age
            // by one.
            sql = "UPDATE test.Person SET Age=Age+1,UpdateDate=NOW() WHERE Id=@v_Id;";
            paramNames = new string[] { "v_Id" };
            paramValues = new object[] { id };


            affectRows = MySqlHelper.ExecuteNonQuery(strSqlConn, sql, CommandType.Text, MySqlHelper.PrepareParameters(paramNames, paramValues));

            Console.WriteLine("update affect rows:{0}", affectRows);

            // Waits for console input before the stored-procedure part runs.
            Console.Read();

            //=================update----================================
            Person result = MySqlHelper.QueryForObject<Person>("GetSimplePersonById", CommandType.StoredProcedure
                                            , strSqlConn
                                            , "v_Id",id);

            // Stops if row 1 no longer exists, since the update below reuses its Id and
            // CreateDate.
            if (null == result)
                return;

            Console.WriteLine("update a person,id is:{0}", result.Id);

            paramNames = new string[] { "v_Id", "v_FirstName", "v_LastName", "v_Age", "v_CreateDate", "v_UpdateDate", "v_State", "v_Remark" };
            // Keeps the stored CreateDate, refreshes UpdateDate, and sets State to 0; values pair
            // with paramNames by position.
            paramValues = new object[] { result.Id, "alex", "brown", 25, result.CreateDate, DateTime.Now, 0, "this is a simple update person test" };

            affectRows = MySqlHelper.ExecuteNonQuery(strSqlConn, "UpdateSimplePerson"
                                            , CommandType.StoredProcedure
                                            , MySqlHelper.PrepareParameters(paramNames, paramValues), true);

            Console.WriteLine("update affect rows:{0}", affectRows);
        }
        #endregion

        #region test delete

        /// <summary>
        /// Deletes rows, empties the table, then adds one row to show the id returned after
        /// emptying.
        /// </summary>
        private static void TestDelete()
        {
            int result = 0;
            //delete person
            Console.WriteLine("delete persons with the samle firstname:");
            // The printed count is whatever number of rows the DeleteDuplicatePerson procedure
            // removed.
            result = MySqlHelper.ExecuteNonQuery(strSqlConn, "DeleteDuplicatePerson", CommandType.StoredProcedure);

            Console.WriteLine("as you can see,we delete {0} records.", result);

            Console.WriteLine("delete a person:");

            // Deletes ids 11 through 20, one call each; ids with no row should report 0 affected
            // rows.
            for (int i = 11; i < 21; i++)
            {
                //add param prefix
                result = MySqlHelper.ExecuteNonQuery(strSqlConn, "DeletePerson", CommandType.StoredProcedure
                    , MySqlHelper.PrepareParameter("v_Id", i));

                Console.WriteLine("delete affect rows:{0}", result);
            }

            //truncate data
            Console.WriteLine("truncate all persons:");
            // Empties the table before the final add so the returned id reflects the state after
            // CleanPersons.
            result = MySqlHelper.ExecuteNonQuery(strSqlConn, "CleanPersons", CommandType.StoredProcedure);

            //===========================add again========================
            Console.WriteLine("after truncate,add a person:");
            string[] paramNames = new string[] { "v_FirstName", "v_LastName", "v_Age", "v_CreateDate", "v_UpdateDate", "v_State", "v_Remark" };
            object[] paramValues = new object[] { "alex", "brown", 28, DateTime.Now, DateTime.Now, 1, "this is a simple add person test" };

            // AddPerson takes the v_-prefixed names, and the scalar it returns is printed as the
            // new auto-increment id.
            object resultId = MySqlHelper.ExecuteScalar(strSqlConn, "AddPerson", CommandType.StoredProcedure
                , MySqlHelper.PrepareParameters(paramNames, paramValues), false);   //not add parameter prefix!!

            Console.WriteLine("as you see,the return autoincrement id is :{0}", resultId);
        }

        #endregion
    }
}
