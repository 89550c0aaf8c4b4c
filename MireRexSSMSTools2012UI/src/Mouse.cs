namespace MireRex_SSMS_Tools_2012_UI
{
    /// <summary>
    /// Cursor position for the window drag, in screen pixels.
    /// </summary>
    public static class Mouse
    {
        public static System.Windows.Point getCursorPosition()
        {
            System.Drawing.Point position = System.Windows.Forms.Control.MousePosition;
            return new System.Windows.Point(position.X, position.Y);
        }
    }
}
