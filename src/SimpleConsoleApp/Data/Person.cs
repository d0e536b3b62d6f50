/*
 * Holds one person's columns as settable properties, so the helper's reflection can fill them by
 * column name or read them for batch inserts.
 */
using System;

namespace SimpleConsoleApp.Data
{
    /// <summary>
    /// A row of test.Person.
    /// </summary>
    public class Person
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int Age { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public int State { get; set; }
        public string Remark { get; set; }
    }
}
