using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A grid column whose cells show their numeric value as a bar between Minimum and Maximum.
/// </summary>
public class DataGridViewProgressBarColumn : DataGridViewColumn
{
    public DataGridViewProgressBarColumn() : base(new DataGridViewProgressBarCell())
    {
    }

    private long _Maximum = 100;
    public long Maximum
    {
        set { _Maximum = value; }
        get { return _Maximum; }
    }

    private long _Minimum = 0;
    public long Minimum
    {
        set { _Minimum = value; }
        get { return _Minimum; }
    }
}

/// <summary>
/// Paints the cell's value as a bar with its percentage over the cell background.
/// </summary>
internal class DataGridViewProgressBarCell : DataGridViewTextBoxCell
{
    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
        object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
        DataGridViewPaintParts paintParts)
    {
        base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle, advancedBorderStyle,
            paintParts & ~DataGridViewPaintParts.ContentForeground);
        DataGridViewProgressBarColumn column = OwningColumn as DataGridViewProgressBarColumn;
        long min = column != null ? column.Minimum : 0;
        long max = column != null ? column.Maximum : 100;
        long current;
        if (value == null || !long.TryParse(value.ToString(), out current) || max <= min)
        {
            return;
        }
        double rate = Math.Max(0, Math.Min(1, (current - min) / (double)(max - min)));
        Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 3, cellBounds.Width - 5, cellBounds.Height - 7);
        graphics.DrawRectangle(Pens.Silver, bar);
        graphics.FillRectangle(Brushes.SteelBlue, bar.X + 1, bar.Y + 1, (int)((bar.Width - 1) * rate), bar.Height - 1);
        TextRenderer.DrawText(graphics, ((int)(rate * 100)).ToString() + "%", cellStyle.Font, bar, cellStyle.ForeColor,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }
}
