namespace Frontend.Controls.WPF.NumericUpDownControl
{
    /// <summary>
    /// Which corners of a control are flagged (get the flagged radius in
    /// IsCornerCtrlCornerToRadiusConverter).
    /// </summary>
    public struct IsCornerCtrlCorner
    {
        public IsCornerCtrlCorner(bool topLeft, bool topRight, bool bottomRight, bool bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public bool TopLeft { get; set; }

        public bool TopRight { get; set; }

        public bool BottomRight { get; set; }

        public bool BottomLeft { get; set; }
    }
}
