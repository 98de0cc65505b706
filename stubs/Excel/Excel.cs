// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel). Excel is not on these
// machines and no registry serves its interop assembly, so this keeps the cells in memory, holding
// only the members that Tools.cs and frmVistas.cs call, and SaveAs writes a real .xls through NPOI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlAutoFilterOperator { xlAnd = 1 }

	public enum XlSaveAsAccessMode { xlExclusive = 3 }

	public class ApplicationClass
	{
		private readonly Workbooks workbooks = new Workbooks();

		public ApplicationClass Application { get { return this; } }
		public Workbooks Workbooks { get { return workbooks; } }
		/// <summary>
		/// Always "16.0" in this stub, while Excel reports its installed version.
		/// </summary>
		public string Version { get { return "16.0"; } }
		public void Quit() { workbooks.Close(); }
	}

	public class Workbooks
	{
		private readonly List<Workbook> abiertos = new List<Workbook>();

		/// <summary>
		/// The template argument is ignored here, so every workbook starts blank with one sheet,
		/// while Excel would base it on the template.
		/// </summary>
		public Workbook Add(object aTemplate)
		{
			Workbook libro = new Workbook();
			abiertos.Add(libro);
			return libro;
		}

		public void Close() { abiertos.Clear(); }
	}

	public class Workbook
	{
		private readonly Sheets hojas;

		public Workbook()
		{
			hojas = new Sheets(this);
			ActiveSheet = hojas.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
		}

		public object ActiveSheet { get; internal set; }
		public Sheets Worksheets { get { return hojas; } }

		/// <summary>
		/// Empty in this stub, so nothing is saved or released, unlike Excel's Close.
		/// </summary>
		public void Close(object aSaveChanges, object aFilename, object aRouteWorkbook) { }

		/// <summary>
		/// This stub uses only the file name and always writes an .xls file through NPOI. It
		/// ignores the format, passwords, access mode and other arguments, which Excel applies.
		/// </summary>
		public void SaveAs(object aFilename, object aFileFormat, object aPassword, object aWriteResPassword,
			object aReadOnlyRecommended, object aCreateBackup, XlSaveAsAccessMode aAccessMode, object aConflictResolution,
			object aAddToMru, object aTextCodepage, object aTextVisualLayout)
		{
			HSSFWorkbook libro = new HSSFWorkbook();
			ICellStyle texto = libro.CreateCellStyle();
			texto.DataFormat = libro.CreateDataFormat().GetFormat("@");
			IFont negrita = libro.CreateFont();
			negrita.Boldweight = (short)FontBoldWeight.Bold;
			foreach (Worksheet hoja in hojas)
			{
				hoja.escribe(libro, texto, negrita);
			}
			using (FileStream fs = new FileStream(aFilename.ToString(), FileMode.Create, FileAccess.Write))
			{
				libro.Write(fs);
			}
		}
	}

	public class Sheets : IEnumerable
	{
		private readonly Workbook libro;
		private readonly List<Worksheet> hojas = new List<Worksheet>();

		internal Sheets(Workbook aLibro) { libro = aLibro; }

		/// <summary>
		/// Adds a sheet after aAfter (else before aBefore, else at the end) and makes it active.
		/// </summary>
		public object Add(object aBefore, object aAfter, object aCount, object aType)
		{
			Worksheet hoja = new Worksheet("Hoja" + (hojas.Count + 1));
			int pos = hojas.Count;
			if (aAfter is Worksheet) pos = hojas.IndexOf((Worksheet)aAfter) + 1;
			else if (aBefore is Worksheet) pos = hojas.IndexOf((Worksheet)aBefore);
			hojas.Insert(pos, hoja);
			libro.ActiveSheet = hoja;
			return hoja;
		}

		public IEnumerator GetEnumerator() { return hojas.GetEnumerator(); }
	}

	public class Worksheet
	{
		internal readonly string nombre;
		internal readonly Dictionary<long, object> valores = new Dictionary<long, object>();
		internal readonly HashSet<long> formatoTexto = new HashSet<long>();
		internal readonly List<Range> negritas = new List<Range>();
		internal bool autoFiltro;
		internal bool autoAjuste;

		internal Worksheet(string aNombre) { nombre = aNombre; }

		public Range Cells { get { return new Range(this, 1, 1, 65536, 256); } }
		public Range Rows { get { return Cells; } }
		public Range Columns { get { return Cells; } }

		public Range get_Range(object aCelda1, object aCelda2)
		{
			int[] a = Range.parse(aCelda1.ToString()), b = Range.parse(aCelda2.ToString());
			return new Range(this, a[0], a[1], b[0], b[1]);
		}

		internal static long clave(int aFila, int aColumna) { return ((long)aFila << 16) | (uint)aColumna; }

		internal void escribe(HSSFWorkbook aLibro, ICellStyle aTexto, IFont aNegrita)
		{
			ISheet hoja = aLibro.CreateSheet(nombre);
			Dictionary<ICellStyle, ICellStyle> negritasPorEstilo = new Dictionary<ICellStyle, ICellStyle>();
			int maxFila = 0, maxColumna = 0;
			foreach (KeyValuePair<long, object> celda in valores)
			{
				int fila = (int)(celda.Key >> 16), columna = (int)(celda.Key & 0xFFFF);
				maxFila = Math.Max(maxFila, fila);
				maxColumna = Math.Max(maxColumna, columna);
				IRow row = hoja.GetRow(fila - 1) ?? hoja.CreateRow(fila - 1);
				ICell cell = row.CreateCell(columna - 1);
				string valor = Convert.ToString(celda.Value, CultureInfo.CurrentCulture);
				double numero;
				if (formatoTexto.Contains(celda.Key))
				{
					cell.SetCellValue(valor);
					cell.CellStyle = aTexto;
				}
				else if (double.TryParse(valor, NumberStyles.Float, CultureInfo.CurrentCulture, out numero))
				{
					cell.SetCellValue(numero);
				}
				else
				{
					cell.SetCellValue(valor);
				}
				if (negritas.Exists(r => r.contiene(fila, columna)))
				{
					ICellStyle estilo = cell.CellStyle;
					if (!negritasPorEstilo.ContainsKey(estilo))
					{
						ICellStyle nuevo = aLibro.CreateCellStyle();
						nuevo.CloneStyleFrom(estilo);
						nuevo.SetFont(aNegrita);
						negritasPorEstilo[estilo] = nuevo;
					}
					cell.CellStyle = negritasPorEstilo[estilo];
				}
			}
			if (maxColumna == 0) return;
			if (autoFiltro) hoja.SetAutoFilter(new CellRangeAddress(0, maxFila - 1, 0, maxColumna - 1));
			if (autoAjuste)
			{
				for (int c = 0; c < maxColumna; c++) hoja.AutoSizeColumn(c);
			}
		}
	}

	public class Range
	{
		private readonly Worksheet hoja;
		private readonly int fila1, columna1, fila2, columna2;

		internal Range(Worksheet aHoja, int aFila1, int aColumna1, int aFila2, int aColumna2)
		{
			hoja = aHoja;
			fila1 = aFila1; columna1 = aColumna1; fila2 = aFila2; columna2 = aColumna2;
		}

		/// <summary>
		/// Cells[fila, columna], counted from 1 inside this range: reading gives that cell, writing
		/// sets its value.
		/// </summary>
		public object this[object aFila, object aColumna]
		{
			get { return celda(aFila, aColumna); }
			set
			{
				Range c = celda(aFila, aColumna);
				hoja.valores[Worksheet.clave(c.fila1, c.columna1)] = value;
			}
		}

		private Range celda(object aFila, object aColumna)
		{
			int fila = fila1 + Convert.ToInt32(aFila) - 1, columna = columna1 + Convert.ToInt32(aColumna) - 1;
			return new Range(hoja, fila, columna, fila, columna);
		}

		public object NumberFormat
		{
			set
			{
				for (int f = fila1; f <= fila2; f++)
					for (int c = columna1; c <= columna2; c++)
						if ("@".Equals(value)) hoja.formatoTexto.Add(Worksheet.clave(f, c));
						else hoja.formatoTexto.Remove(Worksheet.clave(f, c));
			}
		}

		public Font Font { get { return new Font(this); } }

		/// <summary>
		/// Field, criteria and operator are ignored here: the stub only turns on an autofilter over
		/// the whole used area at save time, while Excel filters by the given criteria.
		/// </summary>
		public object AutoFilter(object aField, object aCriteria1, XlAutoFilterOperator aOperator, object aCriteria2, object aVisibleDropDown)
		{
			hoja.autoFiltro = true;
			return true;
		}

		/// <summary>
		/// On any range this stub marks every used column of the sheet for autosizing at save time,
		/// while Excel fits only that range.
		/// </summary>
		public object AutoFit()
		{
			hoja.autoAjuste = true;
			return true;
		}

		internal bool contiene(int aFila, int aColumna)
		{
			return aFila >= fila1 && aFila <= fila2 && aColumna >= columna1 && aColumna <= columna2;
		}

		internal void negrita(bool aNegrita)
		{
			hoja.negritas.RemoveAll(r => r.fila1 == fila1 && r.columna1 == columna1 && r.fila2 == fila2 && r.columna2 == columna2);
			if (aNegrita) hoja.negritas.Add(this);
		}

		/// <summary>
		/// "IV1" gives { 1, 256 }: row, then column.
		/// </summary>
		internal static int[] parse(string aCelda)
		{
			int i = 0, columna = 0;
			while (i < aCelda.Length && char.IsLetter(aCelda[i]))
			{
				columna = columna * 26 + (char.ToUpper(aCelda[i]) - 'A' + 1);
				i++;
			}
			return new int[] { int.Parse(aCelda.Substring(i)), columna };
		}
	}

	public class Font
	{
		private readonly Range rango;

		internal Font(Range aRango) { rango = aRango; }

		public object Bold
		{
			set { rango.negrita(Convert.ToBoolean(value)); }
		}
	}
}
