/*
 * Plays an asset file through Android's MediaPlayer and returns a task that finishes when playback
 * ends or setup fails. Each call first releases any earlier player and completes its task, then
 * creates a fresh player and completion source under the shared lock. The base class's
 * SetVolumeLevel runs before the source is loaded. The Prepared handler starts playback, and
 * completion or failure both go through _Dispose, which sets the task result.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Media;

using IxreVio.MobileCore.Interfaces.Sound;

namespace IxreVio.MobileCore.Sound.Droid
{
   public class AndroidSound : BaseSound, ISound
   {
      public Task PlaySoundAsync(string filename, int? percentMaxVolumeLevel = null)
      {
         // Task.Run unwraps the inner task, so callers await playback itself, not just setup.
         return Task.Run(() =>
         {
            try
            {
               lock (mPadLock)
               {
                  // Ending the previous player here completes its task, so an interrupted earlier
                  // caller is not left waiting.
                  _Dispose();
                  mTaskCompletionSource = new TaskCompletionSource<bool>();
                  mMediaPlayer = new MediaPlayer();
               }
               SetVolumeLevel(percentMaxVolumeLevel);
               // Now set player object properties
               mMediaPlayer.Prepared += _HandleMediaPlayerPrepared;                 // Assign a handler.
               mMediaPlayer.Completion += _HandleMediaPlayerCompletion;             // Assign a handler.

               using (var fd = Application.Context.Assets.OpenFd(filename))         // Open the file we want to play.
               {
                  mMediaPlayer.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
               }

               mMediaPlayer.Prepare();
               // This task completes only when _Dispose runs, normally from the Completion
               // handler.
               return mTaskCompletionSource.Task;
            }
            catch (Exception)
            {
               _Dispose();
               return mTaskCompletionSource.Task;       // Didn't have any luck there, we're out
            }
         });
      }

      private void _Dispose()
      {
         lock (mPadLock)
         {
            if (mMediaPlayer != null)
            {
               mMediaPlayer.Prepared -= _HandleMediaPlayerPrepared;
               mMediaPlayer.Completion -= _HandleMediaPlayerCompletion;
               mMediaPlayer.Release();
               mMediaPlayer.Dispose();
               mMediaPlayer = null;
            }

            if (mTaskCompletionSource != null)
            {
               // TrySetResult makes a second _Dispose on an already completed source do nothing.
               mTaskCompletionSource.TrySetResult(true);
            }
         }
      }

      private void _HandleMediaPlayerCompletion(Object sender, EventArgs args)
      {
         _Dispose();
      }

      private void _HandleMediaPlayerPrepared(Object sender, EventArgs args)
      {
         // The player may already have been released by _Dispose before this event arrives.
         if (mMediaPlayer != null)
         {
            mMediaPlayer.Start();
         }
      }

      protected override void SetPlayVolumeLevel(double maxVolumeLevelPorportion)
      {
         using (var audioManager = (AudioManager)Application.Context.GetSystemService(Application.AudioService))
         {
            // For example, a maximum of 15 and proportion 0.5 gives 7.5, truncated to 7.
            var maxVolumeLevel = (int)(audioManager.GetStreamMaxVolume(Stream.Music) * maxVolumeLevelPorportion);
            audioManager.SetStreamVolume(Stream.Music, maxVolumeLevel, 0);
         }
      }

      private readonly object mPadLock = new object();
      private MediaPlayer mMediaPlayer;
      private TaskCompletionSource<bool> mTaskCompletionSource;
   }
}
