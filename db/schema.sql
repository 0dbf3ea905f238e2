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

-- A password is kept as a salted SHA-256 hash: 16 hex digits of salt, '$', the hash of salt and password
DROP FUNCTION IF EXISTS PasswordHash $$
CREATE FUNCTION PasswordHash(Salt VARCHAR(16), Password VARCHAR(100)) RETURNS VARCHAR(100) DETERMINISTIC
BEGIN
    RETURN CONCAT(Salt, '$', SHA2(CONCAT(Salt, Password), 256));
END $$

DROP PROCEDURE IF EXISTS MappingLogin $$
CREATE PROCEDURE MappingLogin(IN Username VARCHAR(100), IN Password VARCHAR(100))
BEGIN
    SELECT u.id, u.role, u.name FROM login_user u WHERE u.user_name = Username AND u.password = PasswordHash(SUBSTRING_INDEX(u.password, '$', 1), Password);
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
    INSERT INTO login_user (name, user_name, password, role) VALUES (Name, UserName, PasswordHash(HEX(RANDOM_BYTES(8)), Password), Role);
END $$

DROP PROCEDURE IF EXISTS GetUserDetails $$
CREATE PROCEDURE GetUserDetails()
BEGIN
    SELECT u.id, u.name, u.user_name, u.role FROM login_user u ORDER BY u.id DESC;
END $$

DROP PROCEDURE IF EXISTS GetUserDetailsOnSearch $$
CREATE PROCEDURE GetUserDetailsOnSearch(IN Name VARCHAR(100))
BEGIN
    SELECT u.id, u.name, u.user_name, u.role FROM login_user u
    WHERE u.name LIKE CONCAT('%', Name, '%') OR u.user_name LIKE CONCAT('%', Name, '%') ORDER BY u.id DESC;
END $$

DROP PROCEDURE IF EXISTS UpdateUserDetails $$
CREATE PROCEDURE UpdateUserDetails(IN UserId INT, IN Name VARCHAR(100), IN UserName VARCHAR(100), IN Password VARCHAR(100), IN Role VARCHAR(50))
BEGIN
    UPDATE login_user u SET u.name = Name, u.user_name = UserName, u.role = Role,
        u.password = IF(Password = '', u.password, PasswordHash(HEX(RANDOM_BYTES(8)), Password)) WHERE u.id = UserId;
END $$

DROP PROCEDURE IF EXISTS DeleteUserDetails $$
CREATE PROCEDURE DeleteUserDetails(IN Id INT)
BEGIN
    DELETE FROM login_user WHERE login_user.id = Id;
END $$

DELIMITER ;

-- passwords stored before they were hashed
UPDATE login_user u SET u.password = PasswordHash(HEX(RANDOM_BYTES(8)), u.password) WHERE u.password NOT REGEXP '^[0-9A-F]{16}[$][0-9a-f]{64}$';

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

-- Workshops (domestic_workshop_registration, add_international_workshop, add_workshop_details_via_excel,
-- show_domestic_workshop, show_international_workshop, show_workshop) with India's zones, states and cities
CREATE TABLE IF NOT EXISTS ANDRSTATEZONE (
    STATE_id INT PRIMARY KEY,
    STATE VARCHAR(100) NOT NULL,
    ZONE VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS City_Name (
    id INT PRIMARY KEY,
    city_name VARCHAR(100) NOT NULL,
    state_id INT NOT NULL
);

INSERT IGNORE INTO ANDRSTATEZONE (STATE_id, STATE, ZONE) VALUES
    (1, 'Jammu and Kashmir', 'North'), (2, 'Himachal Pradesh', 'North'), (3, 'Punjab', 'North'), (4, 'Haryana', 'North'),
    (5, 'Delhi', 'North'), (6, 'Rajasthan', 'North'), (7, 'Andhra Pradesh', 'South'), (8, 'Karnataka', 'South'),
    (9, 'Kerala', 'South'), (10, 'Tamil Nadu', 'South'), (11, 'Telangana', 'South'), (12, 'Bihar', 'East'),
    (13, 'Jharkhand', 'East'), (14, 'Odisha', 'East'), (15, 'West Bengal', 'East'), (16, 'Gujarat', 'West'),
    (17, 'Maharashtra', 'West'), (18, 'Goa', 'West'), (19, 'Uttar Pradesh', 'Central'), (20, 'Uttarakhand', 'Central'),
    (21, 'Madhya Pradesh', 'Central'), (22, 'Chhattisgarh', 'Central'), (23, 'Assam', 'North East'), (24, 'Arunachal Pradesh', 'North East'),
    (25, 'Manipur', 'North East'), (26, 'Meghalaya', 'North East'), (27, 'Mizoram', 'North East'), (28, 'Nagaland', 'North East'),
    (29, 'Sikkim', 'North East'), (30, 'Tripura', 'North East');

INSERT IGNORE INTO City_Name (id, city_name, state_id) VALUES
    (1, 'Srinagar', 1), (2, 'Jammu', 1), (3, 'Shimla', 2), (4, 'Dharamshala', 2), (5, 'Ludhiana', 3),
    (6, 'Amritsar', 3), (7, 'Gurugram', 4), (8, 'Faridabad', 4), (9, 'New Delhi', 5), (10, 'Dwarka', 5),
    (11, 'Jaipur', 6), (12, 'Jodhpur', 6), (13, 'Visakhapatnam', 7), (14, 'Vijayawada', 7), (15, 'Bengaluru', 8),
    (16, 'Mysuru', 8), (17, 'Kochi', 9), (18, 'Thiruvananthapuram', 9), (19, 'Chennai', 10), (20, 'Coimbatore', 10),
    (21, 'Hyderabad', 11), (22, 'Warangal', 11), (23, 'Patna', 12), (24, 'Gaya', 12), (25, 'Ranchi', 13),
    (26, 'Jamshedpur', 13), (27, 'Bhubaneswar', 14), (28, 'Cuttack', 14), (29, 'Kolkata', 15), (30, 'Siliguri', 15),
    (31, 'Ahmedabad', 16), (32, 'Surat', 16), (33, 'Mumbai', 17), (34, 'Pune', 17), (35, 'Panaji', 18),
    (36, 'Margao', 18), (37, 'Lucknow', 19), (38, 'Kanpur', 19), (39, 'Dehradun', 20), (40, 'Haridwar', 20),
    (41, 'Bhopal', 21), (42, 'Indore', 21), (43, 'Raipur', 22), (44, 'Bilaspur', 22), (45, 'Guwahati', 23),
    (46, 'Dibrugarh', 23), (47, 'Itanagar', 24), (48, 'Tawang', 24), (49, 'Imphal', 25), (50, 'Churachandpur', 25),
    (51, 'Shillong', 26), (52, 'Tura', 26), (53, 'Aizawl', 27), (54, 'Lunglei', 27), (55, 'Kohima', 28),
    (56, 'Dimapur', 28), (57, 'Gangtok', 29), (58, 'Namchi', 29), (59, 'Agartala', 30), (60, 'Udaipur', 30);

CREATE TABLE IF NOT EXISTS workshop (
    workshop_id VARCHAR(50) PRIMARY KEY,
    workshop_name VARCHAR(100) NOT NULL,
    mobile_no VARCHAR(20),
    email_id VARCHAR(100),
    type VARCHAR(20) NOT NULL,
    country VARCHAR(100),
    zone VARCHAR(50),
    state VARCHAR(100),
    location VARCHAR(100),
    address VARCHAR(255)
);

DELIMITER $$

DROP PROCEDURE IF EXISTS EscanGetStateNameOnRegion $$
CREATE PROCEDURE EscanGetStateNameOnRegion(IN Zone VARCHAR(50))
BEGIN
    SELECT s.STATE FROM ANDRSTATEZONE s WHERE s.ZONE = Zone ORDER BY s.STATE;
END $$

DROP PROCEDURE IF EXISTS InsertWorkshopDetails $$
CREATE PROCEDURE InsertWorkshopDetails(IN Workshopid VARCHAR(50), IN WorkshopName VARCHAR(100), IN MobileNo VARCHAR(20), IN EmailId VARCHAR(100),
    IN Type VARCHAR(20), IN Country VARCHAR(100), IN Location VARCHAR(100), IN Zone VARCHAR(50), IN State VARCHAR(100), IN Address VARCHAR(255))
BEGIN
    INSERT INTO workshop (workshop_id, workshop_name, mobile_no, email_id, type, country, location, zone, state, address)
    VALUES (Workshopid, WorkshopName, MobileNo, EmailId, Type, Country, Location, Zone, State, Address);
END $$

DROP PROCEDURE IF EXISTS EscanGetAllWorkshopDetails $$
CREATE PROCEDURE EscanGetAllWorkshopDetails()
BEGIN
    SELECT w.workshop_id, w.workshop_name, w.mobile_no, w.email_id, w.type, w.country, w.zone, w.state, w.location, w.address
    FROM workshop w ORDER BY w.workshop_id;
END $$

DROP PROCEDURE IF EXISTS EscanGetWorkshopDetails $$
CREATE PROCEDURE EscanGetWorkshopDetails(IN WorkshopId VARCHAR(50))
BEGIN
    SELECT w.workshop_id, w.workshop_name, w.mobile_no, w.email_id, w.type, w.country, w.zone, w.state, w.location, w.address
    FROM workshop w WHERE w.workshop_id = WorkshopId;
END $$

DROP PROCEDURE IF EXISTS EscanGetWorkshopDetailsByType $$
CREATE PROCEDURE EscanGetWorkshopDetailsByType(IN Type VARCHAR(20))
BEGIN
    SELECT w.workshop_id, w.workshop_name, w.mobile_no, w.email_id, w.type, w.country, w.zone, w.state, w.location, w.address
    FROM workshop w WHERE w.type = Type ORDER BY w.workshop_id;
END $$

DROP PROCEDURE IF EXISTS UpdateWorkshopDetails $$
CREATE PROCEDURE UpdateWorkshopDetails(IN WorkshopId VARCHAR(50), IN WorkshopName VARCHAR(100), IN MobileNo VARCHAR(20), IN EmailId VARCHAR(100),
    IN Location VARCHAR(100), IN Country VARCHAR(100), IN Zone VARCHAR(50), IN State VARCHAR(100), IN Address VARCHAR(255))
BEGIN
    UPDATE workshop w SET w.workshop_name = WorkshopName, w.mobile_no = MobileNo, w.email_id = EmailId, w.location = Location,
        w.country = Country, w.zone = Zone, w.state = State, w.address = Address
    WHERE w.workshop_id = WorkshopId;
END $$

DROP PROCEDURE IF EXISTS DeleteWorkshopDetails $$
CREATE PROCEDURE DeleteWorkshopDetails(IN WorkshopId VARCHAR(50))
BEGIN
    DELETE FROM workshop WHERE workshop.workshop_id = WorkshopId;
END $$

DELIMITER ;

-- Tools (add_material_info, show_material_info_form, edit_material_info); status 1 = active
CREATE TABLE IF NOT EXISTS tool (
    tool_serial_no VARCHAR(50) PRIMARY KEY,
    status INT NOT NULL DEFAULT 1,
    workshop_id VARCHAR(50),
    permitted_activities VARCHAR(255),
    created_on DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

DROP PROCEDURE IF EXISTS EscanGetToolDetailsBySerialNo $$
CREATE PROCEDURE EscanGetToolDetailsBySerialNo(IN ToolSerialNo VARCHAR(50))
BEGIN
    SELECT t.tool_serial_no, t.status, t.workshop_id, t.permitted_activities, t.created_on FROM tool t WHERE t.tool_serial_no = ToolSerialNo;
END $$

DROP PROCEDURE IF EXISTS EscanInsertToolDetails $$
CREATE PROCEDURE EscanInsertToolDetails(IN ToolSerialNo VARCHAR(50), IN PermittedActivities VARCHAR(255))
BEGIN
    INSERT INTO tool (tool_serial_no, status, workshop_id, permitted_activities) VALUES (ToolSerialNo, 1, NULL, PermittedActivities);
END $$

DROP PROCEDURE IF EXISTS BelteroGetToolDetails $$
CREATE PROCEDURE BelteroGetToolDetails()
BEGIN
    SELECT t.tool_serial_no, t.status, t.workshop_id, t.permitted_activities, t.created_on FROM tool t ORDER BY t.created_on DESC, t.tool_serial_no;
END $$

DROP PROCEDURE IF EXISTS EscanGetUnassignedToolDetails $$
CREATE PROCEDURE EscanGetUnassignedToolDetails()
BEGIN
    SELECT t.tool_serial_no FROM tool t WHERE t.workshop_id IS NULL ORDER BY t.tool_serial_no;
END $$

DROP PROCEDURE IF EXISTS AssignWorkshopToTool $$
CREATE PROCEDURE AssignWorkshopToTool(IN WorkshopId VARCHAR(50), IN ToolSerialNo VARCHAR(50))
BEGIN
    UPDATE tool t SET t.workshop_id = WorkshopId WHERE t.tool_serial_no = ToolSerialNo;
END $$

DROP PROCEDURE IF EXISTS EscanGetPermittedActivitiesById $$
CREATE PROCEDURE EscanGetPermittedActivitiesById(IN WorkshopId VARCHAR(50))
BEGIN
    SELECT t.permitted_activities FROM tool t WHERE t.workshop_id = WorkshopId;
END $$

DROP PROCEDURE IF EXISTS EscanUpdatePermittedActivitiesById $$
CREATE PROCEDURE EscanUpdatePermittedActivitiesById(IN WorkshopId VARCHAR(50), IN PermittedActivites VARCHAR(255))
BEGIN
    UPDATE tool t SET t.permitted_activities = PermittedActivites WHERE t.workshop_id = WorkshopId;
END $$

DROP PROCEDURE IF EXISTS EscanUpdateToolStatus $$
CREATE PROCEDURE EscanUpdateToolStatus(IN ToolSerialNo VARCHAR(50))
BEGIN
    UPDATE tool t SET t.status = 1 - t.status WHERE t.tool_serial_no = ToolSerialNo;
END $$

DELIMITER ;

-- Vehicle data, written by the field tools (ShowDtc, WebForm1, show_flashed_vehicle_info, show_live_parameter)
CREATE TABLE IF NOT EXISTS Escan_DTC_INFO (
    ID INT AUTO_INCREMENT PRIMARY KEY,
    USER_ID VARCHAR(50),
    DTC_CODES TEXT,
    DAT DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    USER_NAME VARCHAR(100),
    W_CITY VARCHAR(100),
    W_STATE VARCHAR(100),
    ZONE VARCHAR(50),
    IEMINO VARCHAR(50),
    LOCATION VARCHAR(255),
    MACID VARCHAR(50),
    ECUNAME VARCHAR(100),
    VIN VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS flashing_status (
    id INT AUTO_INCREMENT PRIMARY KEY,
    vin_number VARCHAR(50) NOT NULL,
    ecu_name VARCHAR(100),
    dataset_name VARCHAR(100),
    workshop_id VARCHAR(50),
    status VARCHAR(50),
    flashed_on DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS live_parameter (
    id INT AUTO_INCREMENT PRIMARY KEY,
    vin_number VARCHAR(50) NOT NULL,
    ecu_name VARCHAR(100),
    live_parameter_json LONGTEXT,
    created_on DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

DROP PROCEDURE IF EXISTS GetEscanDTCDetails $$
CREATE PROCEDURE GetEscanDTCDetails()
BEGIN
    SELECT d.USER_ID, d.DTC_CODES, d.DAT, d.USER_NAME, d.W_CITY, d.W_STATE, d.ZONE, d.IEMINO, d.LOCATION, d.MACID, d.ECUNAME, d.VIN
    FROM Escan_DTC_INFO d ORDER BY d.DAT DESC;
END $$

DROP PROCEDURE IF EXISTS GetEscanDTCDetailsOnVin $$
CREATE PROCEDURE GetEscanDTCDetailsOnVin(IN Vin VARCHAR(50))
BEGIN
    SELECT d.USER_ID, d.DTC_CODES, d.DAT, d.USER_NAME, d.W_CITY, d.W_STATE, d.ZONE, d.IEMINO, d.LOCATION, d.MACID, d.ECUNAME, d.VIN
    FROM Escan_DTC_INFO d WHERE d.VIN = Vin ORDER BY d.DAT DESC;
END $$

DROP PROCEDURE IF EXISTS GetEscanDTCDetailsOnUserId $$
CREATE PROCEDURE GetEscanDTCDetailsOnUserId(IN WorkshopId VARCHAR(50))
BEGIN
    SELECT d.USER_ID, d.DTC_CODES, d.DAT, d.USER_NAME, d.W_CITY, d.W_STATE, d.ZONE, d.IEMINO, d.LOCATION, d.MACID, d.ECUNAME, d.VIN
    FROM Escan_DTC_INFO d WHERE d.USER_ID = WorkshopId ORDER BY d.DAT DESC;
END $$

-- the dates come as the server's short date text (M/d/yyyy); the range takes in the whole last day
DROP PROCEDURE IF EXISTS GetEscanDTCByDate $$
CREATE PROCEDURE GetEscanDTCByDate(IN p_from_date1 VARCHAR(20), IN p_to_date1 VARCHAR(20))
BEGIN
    SELECT d.USER_ID, d.DTC_CODES, d.DAT, d.USER_NAME, d.W_CITY, d.W_STATE, d.ZONE, d.IEMINO, d.LOCATION, d.MACID, d.ECUNAME, d.VIN
    FROM Escan_DTC_INFO d
    WHERE d.DAT >= STR_TO_DATE(p_from_date1, '%m/%d/%Y') AND d.DAT < STR_TO_DATE(p_to_date1, '%m/%d/%Y') + INTERVAL 1 DAY
    ORDER BY d.DAT DESC;
END $$

DROP PROCEDURE IF EXISTS BelteroGetFlashingStatus $$
CREATE PROCEDURE BelteroGetFlashingStatus()
BEGIN
    SELECT f.vin_number, f.ecu_name, f.dataset_name, f.workshop_id, f.status, f.flashed_on FROM flashing_status f ORDER BY f.flashed_on DESC;
END $$

DROP PROCEDURE IF EXISTS BelteroGetFlashingStatusByVin $$
CREATE PROCEDURE BelteroGetFlashingStatusByVin(IN VinNumber VARCHAR(50))
BEGIN
    SELECT f.vin_number, f.ecu_name, f.dataset_name, f.workshop_id, f.status, f.flashed_on FROM flashing_status f
    WHERE f.vin_number = VinNumber ORDER BY f.flashed_on DESC;
END $$

DROP PROCEDURE IF EXISTS BelteroGetLiveParameterByVin $$
CREATE PROCEDURE BelteroGetLiveParameterByVin(IN VinNumber VARCHAR(50))
BEGIN
    SELECT l.vin_number, l.ecu_name, l.live_parameter_json, l.created_on FROM live_parameter l
    WHERE l.vin_number = VinNumber ORDER BY l.created_on DESC;
END $$

DELIMITER ;

-- ECU files and datasets (add_ecu_details, add_dataset_details, show_dataset_details); file URLs are "bucket,object"
CREATE TABLE IF NOT EXISTS ecu (
    ecu_name VARCHAR(100) PRIMARY KEY,
    file_url VARCHAR(500)
);

INSERT IGNORE INTO ecu (ecu_name) VALUES
    ('BOSCH MD1CS018 OBD-I'), ('BOSCH MD1CS018 OBD-II'), ('CNG A43B OBD-II'), ('WABCO ESC OBD-II'),
    ('EDC17CV53'), ('CNG AF36'), ('CNG AF34');

CREATE TABLE IF NOT EXISTS dataset_file (
    id INT AUTO_INCREMENT PRIMARY KEY,
    ecu_name VARCHAR(100) NOT NULL,
    dataset_name VARCHAR(100) NOT NULL,
    file_name VARCHAR(100) NOT NULL,
    file_url VARCHAR(500) NOT NULL,
    stage VARCHAR(50),
    ecu_type VARCHAR(50),
    created_by INT,
    created_on DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER $$

DROP PROCEDURE IF EXISTS InsertFenbetoEcuJsonFile $$
CREATE PROCEDURE InsertFenbetoEcuJsonFile(IN FileUrl VARCHAR(500), IN EcuName VARCHAR(100))
BEGIN
    INSERT INTO ecu (ecu_name, file_url) VALUES (EcuName, FileUrl) ON DUPLICATE KEY UPDATE file_url = FileUrl;
END $$

DROP PROCEDURE IF EXISTS GetEcuName $$
CREATE PROCEDURE GetEcuName()
BEGIN
    SELECT e.ecu_name FROM ecu e ORDER BY e.ecu_name;
END $$

DROP PROCEDURE IF EXISTS GetEcuJsonFile $$
CREATE PROCEDURE GetEcuJsonFile(IN EcuName VARCHAR(100))
BEGIN
    SELECT e.file_url FROM ecu e WHERE e.ecu_name = EcuName AND e.file_url IS NOT NULL;
END $$

DROP PROCEDURE IF EXISTS InsertSplittedDatasetFile $$
CREATE PROCEDURE InsertSplittedDatasetFile(IN EcuName VARCHAR(100), IN FileName VARCHAR(100), IN FileUrl VARCHAR(500), IN Stage VARCHAR(50),
    IN EcuType VARCHAR(50), IN CreatedBy INT, IN DatasetName VARCHAR(100))
BEGIN
    INSERT INTO dataset_file (ecu_name, dataset_name, file_name, file_url, stage, ecu_type, created_by)
    VALUES (EcuName, DatasetName, FileName, FileUrl, Stage, EcuType, CreatedBy);
END $$

DROP PROCEDURE IF EXISTS EscanGetEcuDatasetName $$
CREATE PROCEDURE EscanGetEcuDatasetName()
BEGIN
    SELECT d.ecu_name, d.dataset_name, d.file_name, d.stage, d.ecu_type, d.created_on FROM dataset_file d ORDER BY d.created_on DESC, d.id;
END $$

DELIMITER ;
