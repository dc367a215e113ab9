/*
 * Plays a named sound file. The volume percentage is optional and defaults to null.
 */
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.Sound
{
    public interface ISound
    {
        Task PlaySoundAsync(string filename, int? percentMaxVolumeLevel = null);
    }
}
