-- The MariaDB form of src/01.00.00.SqlDataProvider (stand-in for SQL Server), databaseOwner and objectQualifier empty.
CREATE TABLE IF NOT EXISTS Beltetor_Scriptagility_Scripts (
    ScriptId int AUTO_INCREMENT PRIMARY KEY,
    ModuleId int NOT NULL,
    ScriptName varchar(255) NOT NULL,
    Placement int NOT NULL,
    Script longtext NOT NULL,
    EnableTokenReplace bool NOT NULL,
    ContentType varchar(100) NOT NULL,
    ScriptOrder int NOT NULL
);

DELIMITER //
CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_SaveScript(pScriptId int, pModuleId int, pScriptName varchar(255),
    pPlacement int, pScript longtext, pEnableTokenReplace bool, pContentType varchar(100), pScriptOrder int)
BEGIN
    IF pScriptId = 0 THEN
        INSERT INTO Beltetor_Scriptagility_Scripts (ModuleId, ScriptName, Placement, Script, EnableTokenReplace, ContentType, ScriptOrder)
        VALUES (pModuleId, pScriptName, pPlacement, pScript, pEnableTokenReplace, pContentType, pScriptOrder);
        SET pScriptId = LAST_INSERT_ID();
    ELSE
        UPDATE Beltetor_Scriptagility_Scripts
        SET ModuleId = pModuleId, ScriptName = pScriptName, Placement = pPlacement, Script = pScript,
            EnableTokenReplace = pEnableTokenReplace, ContentType = pContentType, ScriptOrder = pScriptOrder
        WHERE ScriptId = pScriptId;
    END IF;
    SELECT pScriptId;
END//
DELIMITER ;

CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_GetScriptByModuleId(pModuleId int)
    SELECT * FROM Beltetor_Scriptagility_Scripts WHERE ModuleId = pModuleId ORDER BY ScriptOrder, ScriptId;
CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_GetExternalScriptByModuleId(pModuleId int)
    SELECT * FROM Beltetor_Scriptagility_Scripts WHERE ModuleId = pModuleId AND Placement = 5 ORDER BY ScriptOrder, ScriptId;
CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_GetScriptById(pScriptId int)
    SELECT * FROM Beltetor_Scriptagility_Scripts WHERE ScriptId = pScriptId;
CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_GetExternalScriptByName(pModuleId int, pScriptName varchar(255))
    SELECT * FROM Beltetor_Scriptagility_Scripts WHERE ModuleId = pModuleId AND Placement = 5 AND ScriptName = pScriptName;
CREATE OR REPLACE PROCEDURE Beltetor_Scriptagility_DeleteScript(pScriptId int)
    DELETE FROM Beltetor_Scriptagility_Scripts WHERE ScriptId = pScriptId;
