namespace RalriBex.Vr.Services
{
    /// <summary>
    /// In RalriBex.Vr.Services, where Game looks for it.
    /// </summary>
    public interface IDeviceScreenService
    {
        void CalculateViewportSize(float designWidth, float designHeight, out float width, out float height);
    }
}
