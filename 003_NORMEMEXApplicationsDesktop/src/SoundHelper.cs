/*
 * Plays the two chat alert sounds: notify.wav for popups and beep.wav for incoming messages.
 */
using System.IO;
using System.Media;
using System.Reflection;

namespace NORMEMEX.Applications.Desktop
{

	public class SoundHelper
	{
		public static void PlayWindowPopup ()
		{
			SoundPlayer oPlayer = new SoundPlayer ();
			// The path is built on every call from the folder of the running assembly, so the wav
			// file must sit beside it when the sound plays.
			oPlayer.SoundLocation = Path.GetDirectoryName (Assembly.GetExecutingAssembly ().Location) + "\\notify.wav";
			oPlayer.Play ();
		}

		public static void PlayMessageIncoming ()
		{
			SoundPlayer oPlayer = new SoundPlayer ();
			oPlayer.SoundLocation = Path.GetDirectoryName (Assembly.GetExecutingAssembly ().Location) + "\\beep.wav";
			oPlayer.Play ();
		}

	}

}
