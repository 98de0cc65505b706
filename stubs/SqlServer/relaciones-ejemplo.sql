-- Sample relations data for the SQL Server stand-in: the tables offered and how they join.
INSERT INTO vistatabla (tabla, descripcion) VALUES ('empleados', 'Empleados');
INSERT INTO vistatabla (tabla, descripcion) VALUES ('departamentos', 'Departamentos');
INSERT INTO vistarelacion (tabla1, campo1, tabla2, campo2) VALUES ('empleados', 'departamento', 'departamentos', 'id');
GO
