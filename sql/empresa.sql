-- Saved views of the module (database of sesionEmpresa). loadVistas reads columns 0, 1 and 2 as
-- int, string and string, so the column order matters.
CREATE TABLE nom10036 (
	id INTEGER IDENTITY(1,1) PRIMARY KEY,
	nombre VARCHAR(30),
	sentenciaSQL TEXT,
	activa BIT NOT NULL DEFAULT 1
)
GO
