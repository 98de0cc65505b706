/*
 * A DataGridView column of dates. CalendarColumn makes each of its cells a CalendarCell, which
 * stores a DateTime, paints it as formatted text and names CalendarEditingControl as its editor.
 * When an edit begins, InitializeEditingControl loads the cell's date into that picker. Each
 * change in the picker marks the grid's current cell dirty, and the grid reads the new value back
 * as a short date string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Vistas
{
	/// <summary>
	/// A DataGridView column whose cells hold a DateTime and are edited with a date picker.
	/// </summary>
	public class CalendarColumn : DataGridViewColumn
	{
		public CalendarColumn() : base(new CalendarCell())
		{
		}
	}

	/// <summary>
	/// Derives from DataGridViewCell, not DataGridViewTextBoxCell: Mono's text box cell puts its own
	/// text box in place of the editing control, so this cell paints its text itself.
	/// </summary>
	public class CalendarCell : DataGridViewCell
	{
		public CalendarCell()
		{
			// "d" is the short date pattern, so a cell that is not being edited shows only the
			// date, as the picker in Short format does.
			this.Style.Format = "d";
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The base call must come first, and the cast holds because EditType names
			// CalendarEditingControl.
			CalendarEditingControl ctl = (CalendarEditingControl)DataGridView.EditingControl;
			// A value that is not a DateTime, such as null or DBNull, opens the picker on today's
			// date instead of failing the cast.
			ctl.Value = (this.Value is DateTime) ? (DateTime)this.Value : DateTime.Today;
		}

		public override Type EditType
		{
			get { return typeof(CalendarEditingControl); }
		}

		public override Type ValueType
		{
			get { return typeof(DateTime); }
		}

		public override Type FormattedValueType
		{
			get { return typeof(string); }
		}

		public override object DefaultNewRowValue
		{
			get { return DateTime.Today; }
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
									  DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
									  DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
									  DataGridViewPaintParts paintParts)
		{
			// Selected cells use the style's selection colors for both the fill and the text.
			bool seleccionada = (cellState & DataGridViewElementStates.Selected) != 0;
			using (Brush fondo = new SolidBrush(seleccionada ? cellStyle.SelectionBackColor : cellStyle.BackColor))
			{
				graphics.FillRectangle(fondo, cellBounds);
			}
			PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
			TextRenderer.DrawText(graphics, Convert.ToString(formattedValue), cellStyle.Font, cellBounds,
								  seleccionada ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
								  TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}

	internal class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		/// <summary>
		/// Set by every value change of the picker and read or reset by the grid through
		/// EditingControlValueChanged.
		/// </summary>
		private bool cambio;

		public CalendarEditingControl()
		{
			this.Format = DateTimePickerFormat.Short;
		}

		public DataGridView EditingControlDataGridView { get; set; }
		public int EditingControlRowIndex { get; set; }

		public object EditingControlFormattedValue
		{
			get { return this.Value.ToShortDateString(); }
			set
			{
				// Values that are not strings leave the picker unchanged, while a string that is
				// not a date makes DateTime.Parse throw.
				if (value is string) this.Value = DateTime.Parse((string)value);
			}
		}

		public bool EditingControlValueChanged
		{
			get { return cambio; }
			set { cambio = value; }
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
		}

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			// Masking with KeyCode drops modifiers, so Shift+Left is kept by the picker too. Any
			// key not listed goes to the picker only when the grid does not want it.
			switch (key & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageDown:
				case Keys.PageUp:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			// A dirty current cell tells the grid that the edit holds a pending value to commit.
			// The null check covers changes made before the grid sets EditingControlDataGridView.
			cambio = true;
			if (EditingControlDataGridView != null)
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
