namespace OMN3.UI
{
    /// <summary>
    /// What choosing an icon in the icon manager is for; None when it only manages the icons.
    /// </summary>
    public enum SelectCommandEnum
    {
        None
    }
}
