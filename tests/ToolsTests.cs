/*
 * Calls the export methods of Vistas.Tools by reflection on small in-memory data. The .xls file is
 * read back with NPOI to check the header, its bold font and the cell types, and the text export
 * is compared line by line.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Vistas;
using Xunit;

public class ToolsTests
{
	static readonly Type tools = typeof(Main).Assembly.GetType("Vistas.Tools");

	[Fact]
	public void exportToExcelCom_escribeEncabezadoEnNegritaYFilasConTextoComoTexto()
	{
		DataSet ds = new DataSet();
		DataTable t = ds.Tables.Add("Vista");
		t.Columns.Add("clave", typeof(string));
		t.Columns.Add("cantidad", typeof(int));
		t.Rows.Add("007", 5);
		t.Rows.Add("A-1", 12);
		string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
		Ui.Run(() =>
		{
			ProgressBar progreso = new ProgressBar();
			// Returns 1 on success, and the progress bar ends at the number of data rows, 2.
			Assert.Equal(1, Ui.Llama(tools, "exportToExcelCom", ds, archivo, progreso));
			Assert.Equal(2, progreso.Value);
		});
		using (FileStream fs = File.OpenRead(archivo))
		{
			ISheet hoja = new HSSFWorkbook(fs).GetSheetAt(0);
			IRow encabezado = hoja.GetRow(0);
			Assert.Equal("clave", encabezado.GetCell(0).StringCellValue);
			Assert.Equal("cantidad", encabezado.GetCell(1).StringCellValue);
			Assert.True(encabezado.GetCell(0).CellStyle.GetFont(hoja.Workbook).IsBold);
			// "007" must stay a string cell, since a numeric cell would drop its leading zeros.
			Assert.Equal(CellType.String, hoja.GetRow(1).GetCell(0).CellType);
			Assert.Equal("007", hoja.GetRow(1).GetCell(0).StringCellValue);
			Assert.Equal(5, hoja.GetRow(1).GetCell(1).NumericCellValue);
			Assert.Equal("A-1", hoja.GetRow(2).GetCell(0).StringCellValue);
			Assert.Equal(12, hoja.GetRow(2).GetCell(1).NumericCellValue);
			// Nothing is written past the two data rows.
			Assert.Null(hoja.GetRow(3));
		}
	}

	[Fact]
	public void exportToExcelCom_sinBarraDeProgresoDevuelveMenosDos()
	{
		// With no progress bar it returns -2.
		Assert.Equal(-2, Ui.Llama(tools, "exportToExcelCom", new DataSet(), "x.xls", null));
	}

	[Fact]
	public void exportToTxt_separaEncabezadosYValores()
	{
		string archivo = Path.GetTempFileName();
		Ui.Run(() =>
		{
			// AllowUserToAddRows off keeps the blank new row out of the export.
			DataGridView grid = new DataGridView { AllowUserToAddRows = false };
			grid.Columns.Add("a", "Uno");
			grid.Columns.Add("b", "Dos");
			grid.Rows.Add("x", "y");
			grid.Rows.Add(null, "z");
			grid.Rows.Add("w", null);
			Ui.Llama(tools, "exportToTxt", grid, archivo);
		});

		// Null cells are written as empty text, and the file ends in a newline, so the split
		// leaves a final "".
		Assert.Equal(new[] { "Uno        Dos", "x     y", "        z", "w     ", "" },
					 File.ReadAllText(archivo).Split(new[] { Environment.NewLine }, StringSplitOptions.None));
	}
}
