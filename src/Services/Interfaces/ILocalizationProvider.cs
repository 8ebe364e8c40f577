/*
 * Gives the localized text stored under a key.
 */
namespace RalriBex.Vr.Services.Interfaces
{
    public interface ILocalizationProvider
    {
        string GetString(string key);
    }
}
