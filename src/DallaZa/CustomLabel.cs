/*
 * Paints a label itself instead of using the standard Label drawing, because the override never
 * calls the base OnPaint. It fills the display area with BackColor, then draws any non-empty Text
 * in ForeColor, centred both ways. The brushes and string format are created on each paint and
 * disposed right after use.
 */
namespace DallaZa
{
    public class CustomLabel : System.Windows.Forms.Label
    {
        public CustomLabel()
        {
            //Nothing
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Bereich der gezeichnet werden muss ermitteln
            System.Drawing.Rectangle r;
            r = this.DisplayRectangle;

            // Label mit der BackColor vollständig füllen...
            System.Drawing.SolidBrush backBrush;
            backBrush = new System.Drawing.SolidBrush(this.BackColor);
            e.Graphics.FillRectangle(backBrush, r);
            if (backBrush != null)
            {
                backBrush.Dispose();
            }
            backBrush = null;

            if (!string.IsNullOrEmpty(this.Text))
            {
                // Drawing String Format
                System.Drawing.StringFormat m_sf = new System.Drawing.StringFormat();
                m_sf.Alignment = System.Drawing.StringAlignment.Center;
                m_sf.LineAlignment = System.Drawing.StringAlignment.Center;
                // Text that does not fit is cut at a word boundary rather than mid-word.
                m_sf.Trimming = System.Drawing.StringTrimming.Word;

                // Drawing Details
                System.Drawing.Font f = this.Font;
                System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(ForeColor);
                // The text box starts at 0,0 with the fill area's size, so a 100x20 area centres
                // the text around (50,10).
                System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, r.Width, r.Height);

                // Text zeichnen
                e.Graphics.DrawString(this.Text, f, textBrush, rc, m_sf);
                if (textBrush != null)
                {
                    textBrush.Dispose();
                }
                textBrush = null;

                // The StringFormat holds native resources, so it is disposed after each paint like
                // the brushes.
                if (m_sf != null)
                {
                    m_sf.Dispose();
                }
                m_sf = null;
            }
        }
    }
}
