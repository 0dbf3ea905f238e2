-- The portal's database on MariaDB: tables, the stored procedures that src/ calls, and reference data.
-- Loaded at every start (portal.sh); it keeps the data already stored.
-- Procedure parameters carry the names that the pages send (without '@'); columns are named apart or qualified.
CREATE DATABASE IF NOT EXISTS garvivan CHARACTER SET utf8mb4;
USE garvivan;

CREATE TABLE IF NOT EXISTS login_role (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(50) NOT NULL UNIQUE
);

CREATE TABLE IF NOT EXISTS login_user (
    id INT AUTO_INCREMENT PRIMARY KEY,
    name VARCHAR(100) NOT NULL,
    user_name VARCHAR(100) NOT NULL UNIQUE,
    password VARCHAR(100) NOT NULL,
    role VARCHAR(50) NOT NULL
);

INSERT IGNORE INTO login_role (id, name) VALUES (1, 'Admin'), (2, 'Workshop'), (3, 'Service'), (4, 'Plant');

DELIMITER $$

DROP PROCEDURE IF EXISTS MappingLogin $$
CREATE PROCEDURE MappingLogin(IN Username VARCHAR(100), IN Password VARCHAR(100))
BEGIN
    SELECT u.id, u.role, u.name FROM login_user u WHERE u.user_name = Username AND u.password = Password;
END $$

DELIMITER ;

-- Users (add_user, show_user)
DELIMITER $$

DROP PROCEDURE IF EXISTS UserExists $$
CREATE PROCEDURE UserExists(IN UserName VARCHAR(100))
BEGIN
    SELECT u.id FROM login_user u WHERE u.user_name = UserName;
END $$

DROP PROCEDURE IF EXISTS InsertUserdata $$
CREATE PROCEDURE InsertUserdata(IN Name VARCHAR(100), IN UserName VARCHAR(100), IN Password VARCHAR(100), IN Role VARCHAR(50))
BEGIN
    INSERT INTO login_user (name, user_name, password, role) VALUES (Name, UserName, Password, Role);
END $$

DROP PROCEDURE IF EXISTS GetUserDetails $$
CREATE PROCEDURE GetUserDetails()
BEGIN
    SELECT u.id, u.name, u.user_name, u.password, u.role FROM login_user u ORDER BY u.id DESC;
END $$

DROP PROCEDURE IF EXISTS GetUserDetailsOnSearch $$
CREATE PROCEDURE GetUserDetailsOnSearch(IN Name VARCHAR(100))
BEGIN
    SELECT u.id, u.name, u.user_name, u.password, u.role FROM login_user u
    WHERE u.name LIKE CONCAT('%', Name, '%') OR u.user_name LIKE CONCAT('%', Name, '%') ORDER BY u.id DESC;
END $$

DROP PROCEDURE IF EXISTS UpdateUserDetails $$
CREATE PROCEDURE UpdateUserDetails(IN UserId INT, IN Name VARCHAR(100), IN UserName VARCHAR(100), IN Password VARCHAR(100), IN Role VARCHAR(50))
BEGIN
    UPDATE login_user u SET u.name = Name, u.user_name = UserName, u.password = Password, u.role = Role WHERE u.id = UserId;
END $$

DROP PROCEDURE IF EXISTS DeleteUserDetails $$
CREATE PROCEDURE DeleteUserDetails(IN Id INT)
BEGIN
    DELETE FROM login_user WHERE login_user.id = Id;
END $$

DELIMITER ;

-- Employees (add_employee, add_employee_details_via_excel, show_employee)
CREATE TABLE IF NOT EXISTS employee (
    employee_id VARCHAR(50) PRIMARY KEY,
    employee_name VARCHAR(100) NOT NULL,
    mobile_no VARCHAR(20),
    email_id VARCHAR(100),
    country VARCHAR(100),
    state VARCHAR(100),
    location VARCHAR(100),
    address VARCHAR(255)
);

DELIMITER $$

DROP PROCEDURE IF EXISTS InsertEmployeeDetails $$
CREATE PROCEDURE InsertEmployeeDetails(IN EmployeeId VARCHAR(50), IN EmployeeName VARCHAR(100), IN MobileNo VARCHAR(20), IN EmailId VARCHAR(100),
    IN Country VARCHAR(100), IN Location VARCHAR(100), IN State VARCHAR(100), IN Address VARCHAR(255))
BEGIN
    INSERT INTO employee (employee_id, employee_name, mobile_no, email_id, country, location, state, address)
    VALUES (EmployeeId, EmployeeName, MobileNo, EmailId, Country, Location, State, Address);
END $$

DROP PROCEDURE IF EXISTS BelteroGetEmployeeDetails $$
CREATE PROCEDURE BelteroGetEmployeeDetails()
BEGIN
    SELECT e.employee_id, e.employee_name, e.mobile_no, e.email_id, e.country, e.state, e.location, e.address FROM employee e ORDER BY e.employee_id;
END $$

DROP PROCEDURE IF EXISTS BelteroGetEmployeeDetailsById $$
CREATE PROCEDURE BelteroGetEmployeeDetailsById(IN EmployeeId VARCHAR(50))
BEGIN
    SELECT e.employee_id, e.employee_name, e.mobile_no, e.email_id, e.country, e.state, e.location, e.address FROM employee e WHERE e.employee_id = EmployeeId;
END $$

DROP PROCEDURE IF EXISTS UpdateEmployeeDetails $$
CREATE PROCEDURE UpdateEmployeeDetails(IN EmployeeId VARCHAR(50), IN EmployeeName VARCHAR(100), IN MobileNo VARCHAR(20), IN EmailId VARCHAR(100),
    IN Location VARCHAR(100), IN Country VARCHAR(100), IN State VARCHAR(100), IN Address VARCHAR(255))
BEGIN
    UPDATE employee e SET e.employee_name = EmployeeName, e.mobile_no = MobileNo, e.email_id = EmailId, e.location = Location,
        e.country = Country, e.state = State, e.address = Address
    WHERE e.employee_id = EmployeeId;
END $$

DROP PROCEDURE IF EXISTS DeleteEmployeeDetails $$
CREATE PROCEDURE DeleteEmployeeDetails(IN EmployeeId VARCHAR(50))
BEGIN
    DELETE FROM employee WHERE employee.employee_id = EmployeeId;
END $$

DELIMITER ;
