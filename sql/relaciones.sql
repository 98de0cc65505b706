-- Tables offered to the query builder, and how two of them join (database of sesionRelacionTablas).
CREATE TABLE vistatabla (
	tabla VARCHAR(128) NOT NULL,
	descripcion VARCHAR(100)
)
GO
CREATE TABLE vistarelacion (
	tabla1 VARCHAR(128) NOT NULL,
	campo1 VARCHAR(128) NOT NULL,
	tabla2 VARCHAR(128) NOT NULL,
	campo2 VARCHAR(128) NOT NULL
)
GO
