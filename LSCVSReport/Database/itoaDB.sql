-- Stand-in for the outage database, which cannot be had here: its events table, and a few events.
CREATE TABLE IF NOT EXISTS ITOASystemEvent
(
    APP_ID INT PRIMARY KEY,
    SCHED_START_DATE DATETIME NOT NULL,
    STATION TEXT,
    VOLTAGE_LEVEL REAL,
    INITIATING_CAUSE_CODE TEXT
);

INSERT OR IGNORE INTO ITOASystemEvent VALUES (101, '2024-03-04 08:30:00', 'North Substation', 138, 'Lightning');
INSERT OR IGNORE INTO ITOASystemEvent VALUES (102, '2024-05-12 14:05:00', 'River Crossing', 69, 'Equipment Failure');
INSERT OR IGNORE INTO ITOASystemEvent VALUES (103, '2024-07-21 22:40:00', 'East Tie', 345, 'Tree Contact');
