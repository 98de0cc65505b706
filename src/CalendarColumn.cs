using System;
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

	public class CalendarCell : DataGridViewTextBoxCell
	{
		public CalendarCell()
		{
			this.Style.Format = "d";
		}

		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			CalendarEditingControl ctl = (CalendarEditingControl)DataGridView.EditingControl;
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

		public override object DefaultNewRowValue
		{
			get { return DateTime.Today; }
		}
	}

	internal class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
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
			cambio = true;
			if (EditingControlDataGridView != null)
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
