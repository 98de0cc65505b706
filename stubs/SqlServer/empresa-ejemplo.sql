-- Sample company data for the SQL Server stand-in: two related tables and two saved views.
CREATE TABLE departamentos (
	id INT PRIMARY KEY,
	nombre VARCHAR(40),
	activo BIT
)
GO
CREATE TABLE empleados (
	id INT PRIMARY KEY,
	nombre VARCHAR(60),
	departamento INT,
	fechaIngreso DATETIME,
	activo BIT,
	notas TEXT
)
GO
INSERT INTO departamentos (id, nombre, activo) VALUES (1, 'Administración', 1);
INSERT INTO departamentos (id, nombre, activo) VALUES (2, 'Producción', 1);
INSERT INTO departamentos (id, nombre, activo) VALUES (3, 'Ventas', 0);
GO
INSERT INTO empleados (id, nombre, departamento, fechaIngreso, activo, notas) VALUES (1, 'Ana López', 1, '20190301', 1, 'Contadora');
INSERT INTO empleados (id, nombre, departamento, fechaIngreso, activo, notas) VALUES (2, 'Luis Pérez', 2, '20200715', 1, 'Turno matutino');
INSERT INTO empleados (id, nombre, departamento, fechaIngreso, activo, notas) VALUES (3, 'María Ruiz', 2, '20210110', 0, NULL);
INSERT INTO empleados (id, nombre, departamento, fechaIngreso, activo, notas) VALUES (4, 'Jorge Díaz', 3, '20220920', 1, 'Foráneo');
INSERT INTO empleados (id, nombre, departamento, fechaIngreso, activo, notas) VALUES (5, 'Sofía Mena', 1, '20230502', 1, NULL);
GO
INSERT INTO nom10036 (nombre, sentenciaSQL) VALUES ('Empleados', 'SELECT empleados.id, empleados.nombre, empleados.fechaIngreso, empleados.activo, empleados.notas FROM empleados');
INSERT INTO nom10036 (nombre, sentenciaSQL) VALUES ('Activos por departamento', 'SELECT empleados.nombre, empleados.activo, departamentos.id FROM empleados INNER JOIN departamentos ON empleados.departamento = departamentos.id WHERE empleados.activo = ''true''');
GO
