/*
 * Clamps an optional percentage to the range 0 to 100, turns it into a fraction and hands it to
 * the subclass's volume setter; a null value changes nothing.
 */
namespace IxreVio.MobileCore.Sound
{
    public abstract class BaseSound
    {
        protected abstract void SetPlayVolumeLevel(double maxVolumeLevelPorportion);

        protected void SetVolumeLevel(int? percentMaxVolumeLevel)
        {
            if (percentMaxVolumeLevel != null)
            {
                percentMaxVolumeLevel = percentMaxVolumeLevel > 100 ? 100 : percentMaxVolumeLevel;
                percentMaxVolumeLevel = percentMaxVolumeLevel < 0 ? 0 : percentMaxVolumeLevel;

                // For example, 150 is clamped to 100 and becomes 1.0, and 40 becomes 0.4.
                double? maxVolLevelPerc = percentMaxVolumeLevel / 100d;
                this.SetPlayVolumeLevel(maxVolLevelPerc.Value);
            }
        }
    }
}
