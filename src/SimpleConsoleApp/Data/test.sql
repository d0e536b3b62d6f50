-- Schema of SimpleConsoleApp: database test, table Person, its procedures and the program's login.
-- Load it again at any time: mariadb < src/SimpleConsoleApp/Data/test.sql
CREATE DATABASE IF NOT EXISTS test;
CREATE USER IF NOT EXISTS 'simpleapp'@'localhost' IDENTIFIED BY 'simpleapp';
GRANT ALL PRIVILEGES ON test.* TO 'simpleapp'@'localhost';
USE test;

CREATE TABLE IF NOT EXISTS Person
(
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    FirstName VARCHAR(50) NOT NULL,
    LastName VARCHAR(50) NOT NULL,
    Age INT NOT NULL,
    CreateDate DATETIME NOT NULL,
    UpdateDate DATETIME NOT NULL,
    State INT NOT NULL,
    Remark VARCHAR(200)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE CleanPersons()
BEGIN
    TRUNCATE TABLE Person;
END//

CREATE OR REPLACE PROCEDURE AddPerson(v_FirstName VARCHAR(50), v_LastName VARCHAR(50), v_Age INT
    , v_CreateDate DATETIME, v_UpdateDate DATETIME, v_State INT, v_Remark VARCHAR(200))
BEGIN
    INSERT INTO Person (FirstName, LastName, Age, CreateDate, UpdateDate, State, Remark)
    VALUES (v_FirstName, v_LastName, v_Age, v_CreateDate, v_UpdateDate, v_State, v_Remark);
    SELECT LAST_INSERT_ID();
END//

CREATE OR REPLACE PROCEDURE AddSimplePerson(FirstName VARCHAR(50), LastName VARCHAR(50), Age INT
    , CreateDate DATETIME, UpdateDate DATETIME, State INT, Remark VARCHAR(200))
BEGIN
    CALL AddPerson(FirstName, LastName, Age, CreateDate, UpdateDate, State, Remark);
END//

CREATE OR REPLACE PROCEDURE GetPersons()
BEGIN
    SELECT * FROM Person;
END//

CREATE OR REPLACE PROCEDURE GetSimplePersonById(v_Id INT)
BEGIN
    SELECT * FROM Person WHERE Id = v_Id;
END//

CREATE OR REPLACE PROCEDURE UpdateSimplePerson(v_Id INT, v_FirstName VARCHAR(50), v_LastName VARCHAR(50), v_Age INT
    , v_CreateDate DATETIME, v_UpdateDate DATETIME, v_State INT, v_Remark VARCHAR(200))
BEGIN
    UPDATE Person SET FirstName = v_FirstName, LastName = v_LastName, Age = v_Age, CreateDate = v_CreateDate
        , UpdateDate = v_UpdateDate, State = v_State, Remark = v_Remark
    WHERE Id = v_Id;
END//

-- keeps the lowest id of each first name
CREATE OR REPLACE PROCEDURE DeleteDuplicatePerson()
BEGIN
    DELETE p FROM Person p JOIN Person q ON q.FirstName = p.FirstName AND q.Id < p.Id;
END//

CREATE OR REPLACE PROCEDURE DeletePerson(v_Id INT)
BEGIN
    DELETE FROM Person WHERE Id = v_Id;
END//

DELIMITER ;
