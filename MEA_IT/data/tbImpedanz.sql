CREATE TABLE tbImpedanz (
    MeaNr NVARCHAR(50) NOT NULL,
    Datum NVARCHAR(50) NOT NULL,
    Electrode NVARCHAR(50) NOT NULL,
    Impedanz FLOAT NOT NULL,
    MessId INT NOT NULL
);
