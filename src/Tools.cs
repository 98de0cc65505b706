/*
 * Exports data for the user. exportToExcelCom drives Excel through COM to write the first table of
 * a DataSet into a new workbook with bold, filtered headers, adding sheets as rows accumulate and
 * reporting progress on a ProgressBar. exportToTxt writes a DataGridView as space-separated text.
 * The static flag cancelarExportacionExcel is shared state that other code sets to stop an Excel
 * export between rows, and the Excel path switches the thread culture to en-US, restoring it in
 * its finally block.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Diagnostics;


namespace Vistas
{
	internal class Tools
	{
		/// <summary>
		/// Checked before each exported row; this class only reads it.
		/// </summary>
		public static bool cancelarExportacionExcel = false;

		// El archivo debe terminar en: .xls
		public static int exportToExcelCom(System.Data.DataSet aSource, string aFileName,
									System.Windows.Forms.ProgressBar aProgress)
		{
			// Result codes: -2 no progress bar, 0 cancelled, 1 saved, -1 any exception during
			// export; the cleanup in finally runs for 0, 1 and -1.
			if(aProgress == null) {
				return -2;
			}
			// Forzar formato ingles
			Excel.ApplicationClass excelApp = new Excel.ApplicationClass();
			Excel.Workbook excelworkBook;
			Excel.Worksheet excelSheet;
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

			excelworkBook = excelApp.Application.Workbooks.Add(true);
			excelSheet = (Excel.Worksheet)excelworkBook.ActiveSheet;

			try
			{        
				System.Data.DataTable dataSource = aSource.Tables[0];

				int columnLetra = 0;
				//Exportamos nombre de las columnas
				foreach(System.Data.DataColumn datatableColumn in dataSource.Columns)
				{
					columnLetra++;
					excelSheet.Cells[1,columnLetra] = datatableColumn.ColumnName;
				}

				// A1 to IV1 covers the 256 columns an .xls sheet allows, so every header cell is
				// bolded whatever the column count.
				excelSheet.get_Range("A1", "IV1").Font.Bold = true;

				int rowLetra = 0;
				int excelCurrentRow = 0;
				// Exportamos filas
				aProgress.Value = 0;
				aProgress.Minimum = 0;
				aProgress.Maximum = dataSource.Rows.Count;
				aProgress.Step = 1;

				foreach(System.Data.DataRow datatableRow in dataSource.Rows)
				{
					rowLetra++;
					excelCurrentRow++;
					columnLetra = 0;
					if(cancelarExportacionExcel) return 0;
					// Pumping messages here keeps the window responsive and lets a click that sets
					// cancelarExportacionExcel take effect before the next row.
					System.Windows.Forms.Application.DoEvents();
					//Columnas
					foreach(System.Data.DataColumn datatableColumn in dataSource.Columns)
					{
						columnLetra++;
						if(datatableColumn.DataType == typeof(string))
						{
							((Excel.Range)excelSheet.Cells[rowLetra + 1, columnLetra]).NumberFormat = "@";
						}
						// rowLetra + 1 skips the header row: the first data row lands in sheet row
						// 2.
						excelSheet.Cells[rowLetra + 1, columnLetra] = datatableRow[datatableColumn.ColumnName].ToString();
					}
					aProgress.PerformStep();

					// 65500 maximum numero de filas en una hoja
					if(excelCurrentRow == 65500)
					{
						excelworkBook.Worksheets.Add(System.Type.Missing, excelSheet, System.Type.Missing, System.Type.Missing);
						excelSheet = (Excel.Worksheet)excelworkBook.ActiveSheet;
						excelCurrentRow = 0;
						rowLetra = 0;
						int columnLetra2 = 0;

						//Exportamos nombre de las columnas
						foreach(System.Data.DataColumn datatableColumn in dataSource.Columns)
						{
							columnLetra2++;
							excelSheet.Cells[1,columnLetra2] = datatableColumn.ColumnName;
						}

						excelSheet.get_Range("A1", "IV1").Font.Bold = true;
					}
				}

				// Se da filtro a todas las hojas
				foreach(Excel.Worksheet e in excelworkBook.Worksheets)
				{
					try
					{
						// A failure on one sheet is ignored so the rest of the workbook can still
						// be filtered and saved.
						e.Rows.AutoFilter(1,Type.Missing, Excel.XlAutoFilterOperator.xlAnd, Type.Missing, true);
					}
					catch(Exception){}
				}

				// El ancho de las celdas siempre se autoajusta
				foreach(Excel.Worksheet e in excelworkBook.Worksheets)
				{
					try 
					{ 
						e.Columns.AutoFit();
					} 
					catch(Exception){}
				}

				//Guardamos el fichero de excel
				excelworkBook.SaveAs(aFileName, System.Type.Missing, System.Type.Missing, System.Type.Missing, 
						System.Type.Missing, System.Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive, 
						System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);

				return 1;
			}
			catch(Exception ex)
			{
				if(frmVistas.log!=null && frmVistas.log.IsErrorEnabled) frmVistas.log.Error("exportToExcelCom", ex);
				return -1;
			}
			finally
			{
				// Mata procesos zombies de Excel de versiones anteriores a 11
				if(excelApp.Version.StartsWith("9.") || excelApp.Version.StartsWith("10."))
				{
					try
					{
						Process[] procesosExcel = Process.GetProcessesByName("EXCEL");
						foreach(Process p in procesosExcel)
						{
							p.Kill();
						}

					}   
					catch(Exception ex)
					{
						if(frmVistas.log!=null && frmVistas.log.IsErrorEnabled) frmVistas.log.Error("exportToExcelCom", ex);
					}
				}

				try
				{
					excelSheet = null;
					excelworkBook.Close(System.Type.Missing, System.Type.Missing, System.Type.Missing);
					excelworkBook = null;
					excelApp.Workbooks.Close();
					excelApp.Quit();
					// ReleaseComObject returns the remaining reference count, so the loop repeats
					// until the wrapper holds none.
					while(Marshal.ReleaseComObject(excelApp) != 0)
					{
					}
					excelApp = null;
					// The second collection reclaims objects whose finalizers ran during
					// WaitForPendingFinalizers.
					GC.Collect();
					GC.WaitForPendingFinalizers();
					GC.Collect();
				}   
				catch(Exception ex)
				{
					if(frmVistas.log!=null && frmVistas.log.IsErrorEnabled) frmVistas.log.Error("exportToExcelCom", ex);
				}
				Thread.CurrentThread.CurrentCulture = ci;
			}
		}

		public static void exportToTxt(System.Windows.Forms.DataGridView aGrid, string aFileName)
		{
			// The file is created or overwritten even when the grid has no rows, leaving it empty.
			StreamWriter sw = new StreamWriter(aFileName);
			if(aGrid.Rows.Count > 0)
			{
				foreach (System.Windows.Forms.DataGridViewColumn col in aGrid.Columns)
				{
					if( col.Index == (aGrid.Columns.Count - 1))
					{
						sw.WriteLine(col.HeaderText);
					}
					else
					{
						// Headers are separated by eight spaces and values by five, so columns
						// line up only roughly; the last column ends each line.
						sw.Write(col.HeaderText + "        ");
					}
				}
				foreach (System.Windows.Forms.DataGridViewRow row in aGrid.Rows)
				{
					foreach (System.Windows.Forms.DataGridViewCell cell in row.Cells)
					{
						if( cell.OwningColumn.Index == (aGrid.Columns.Count - 1))
						{
							if(cell.Value != null )
								sw.WriteLine(cell.Value.ToString());
							else
								sw.WriteLine("");
						}
						else
						{
							if(cell.Value != null)
								sw.Write(cell.Value.ToString() + "     ");
							else
								sw.Write("" + "        ");
						}
					}
				}
			}
			sw.Close();
		}
	}
}
