/*
 * Plays WAV data from a stream through the Windows PlaySound function, once or in a loop, and
 * stops it. The whole stream is copied into a byte buffer that is pinned and passed by address,
 * because the asynchronous call keeps reading that memory after it returns. Only one buffer is
 * held at a time: starting a new sound or stopping purges playback first and then releases the
 * pin.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace VR_AL700CL
{
	public class CWaveSound
	{
        private enum PlaySoundFlags:int
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_ALIAS = 0x00010000,
            SND_ALIAS_ID = 0x00110000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004,
            SND_PURGE = 0x40,
            SND_APPLICATION = 0x80,
        }

        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        private static extern bool PlaySound(
            IntPtr pszSound, IntPtr hmod, PlaySoundFlags fdwSound);

        private GCHandle gcHandle;
        private byte[] waveBuffer;

        public void prPlayWaveSound(System.IO.Stream strm)
        {
			PlayWaveSound(strm, false);
        }

		public void prPlayWaveSoundLoop(System.IO.Stream strm)
		{
			PlayWaveSound(strm, true);
		}
		
		public void prStopWaveSound()
		{
			StopWaveSound();
		}

        private void PlayWaveSound(System.IO.Stream strm,bool isLoop)
        {
            // 再生停止
            if (waveBuffer != null)
				StopWaveSound();

            // ストリームから
            waveBuffer = new byte[strm.Length];
            strm.Read(waveBuffer, 0, waveBuffer.Length);

            //GCハンドル取得
            gcHandle = GCHandle.Alloc(waveBuffer, GCHandleType.Pinned);

			// 再生
			if(isLoop)
				PlaySound(gcHandle.AddrOfPinnedObject(), IntPtr.Zero,
					PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_MEMORY | PlaySoundFlags.SND_LOOP);
			else
				PlaySound(gcHandle.AddrOfPinnedObject(), IntPtr.Zero,
					PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_MEMORY);
			
        }

		private void StopWaveSound()
		{
			// Avoids freeing an unallocated handle when nothing has been played or playback was
			// already stopped.
			if (waveBuffer == null) return;
			
			 // 再生停止
            PlaySound(IntPtr.Zero, IntPtr.Zero, PlaySoundFlags.SND_PURGE);

            //サウンドバッファ解放
            gcHandle.Free();
            waveBuffer = null;
		}
    }
}
