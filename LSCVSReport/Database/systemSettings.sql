-- The local store: manual system events, and the causes and notes given to outage events.
CREATE TABLE IF NOT EXISTS ManualSystemEvent
(
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    StartDate DATETIME NOT NULL,
    Description TEXT,
    Owner TEXT,
    Voltage REAL,
    Cause TEXT,
    Note TEXT
);

CREATE TABLE IF NOT EXISTS LSCVSCauseITOA
(
    ID INT PRIMARY KEY,
    Cause TEXT
);

CREATE TABLE IF NOT EXISTS NoteITOA
(
    ID INT PRIMARY KEY,
    Note TEXT
);
