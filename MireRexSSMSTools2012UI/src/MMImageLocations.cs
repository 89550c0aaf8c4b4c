namespace MireRex_SSMS_Tools_2012_UI
{
    /// <summary>
    /// Paths of the window's images, written to files by createImages and loaded from there.
    /// </summary>
    public class MMImageLocations
    {
        public string Logo { get; set; }
        public string WindowConfigurationButton { get; set; }
        public string WindowConfigurationButtonActive { get; set; }
        public string AboutButton { get; set; }
        public string AboutButtonActive { get; set; }
        public string CloseButton { get; set; }
        public string CloseButtonActive { get; set; }
    }
}
