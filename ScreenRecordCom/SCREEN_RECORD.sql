-- Jet SQL: the upload queue of SCREEN_RECORD.mdb, which lives in
-- %ProgramFiles(x86)%\BroadCns\ScreenRecord\Screen\SCREEN_RECORD.mdb (see FileUploadThread).
CREATE TABLE TB_SCREEN_RECORD (
    ID COUNTER PRIMARY KEY,
    HOST TEXT(255),
    USERID TEXT(255),
    PASS TEXT(255),
    MODE TEXT(10),
    TENANT TEXT(255),
    AGENTID TEXT(255),
    AGENTDN TEXT(255),
    FILENAME TEXT(255),
    FILEPATH TEXT(255),
    DOUPLOAD INTEGER,
    UPLOADUNIT INTEGER
);
