CREATE TABLE ActionSchedule (
    Id BIGINT AUTO_INCREMENT PRIMARY KEY,
    ActionType INT,
    ActionName TEXT,
    AdditionalInfo TEXT,
    DocumentType TEXT,
    DocumentUniqueIdentifier TEXT,
    CompanyCode TEXT,
    ScheduledDate DATETIME,
    ExecutionState INT DEFAULT 1,
    ExecutedDate DATETIME,
    Retries INT,
    ErrorMessage TEXT
);

CREATE PROCEDURE GetActionScheduleToExecute(StartIdx BIGINT, EndIdx BIGINT, CurrentDate DATETIME)
    SELECT * FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY ScheduledDate, Id) RowIdx FROM ActionSchedule
        WHERE ExecutionState = 1 AND ScheduledDate <= CurrentDate) Due
    WHERE RowIdx BETWEEN StartIdx AND EndIdx;
