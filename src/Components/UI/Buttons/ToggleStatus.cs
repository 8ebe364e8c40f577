namespace RalriBex.Vr.Components.UI.Buttons
{
    /// <summary>
    /// A and B are On and Off under the names the viewer uses: cardboard on, or playing, is A.
    /// </summary>
    public enum ToggleStatus
    {
        On,
        Off,
        A = On,
        B = Off
    }
}
