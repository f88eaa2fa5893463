// Stands in for System.Speech (Windows speech synthesis), which Mono does not have: the text is
// handed to Debian's espeak-ng (Japanese voice, male or female variant) and written to stderr as
// "speak: <text>". Only the members the program calls are here.
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;

namespace System.Speech.Synthesis
{
    public enum VoiceGender { NotSet, Male, Female, Neutral }

    public enum VoiceAge { NotSet = 0, Child = 10, Teen = 15, Adult = 30, Senior = 65 }

    public class SpeakCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal SpeakCompletedEventArgs(bool cancelled) : base(null, cancelled, null) { }
    }

    public class SpeechSynthesizer
    {
        // Raised once per SpeakAsync (also when cancelled), always posted to the context of the constructing thread.
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        private readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        private readonly List<Process> running = new List<Process>();
        private string voice = "ja+m3";

        public int Volume { get; set; } = 100;

        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age, int voiceAlternate, CultureInfo culture)
        {
            voice = culture.TwoLetterISOLanguageName + (gender == VoiceGender.Female ? "+f3" : "+m3");
        }

        public void SpeakAsync(string textToSpeak)
        {
            Console.Error.WriteLine("speak: " + textToSpeak);
            var process = new Process { EnableRaisingEvents = true };
            process.StartInfo = new ProcessStartInfo("espeak-ng", "-v " + voice + " -a " + Volume * 2)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true
            };
            process.Exited += (s, e) =>
            {
                bool cancelled;
                lock (running) cancelled = !running.Remove(process);
                Complete(cancelled);
            };
            try
            {
                lock (running) running.Add(process);
                process.Start();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("speak: espeak-ng: " + ex.Message);
                lock (running) running.Remove(process);
                Complete(false);
                return;
            }
            try
            {
                process.BeginErrorReadLine();
                byte[] bytes = Encoding.UTF8.GetBytes(textToSpeak);
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                process.StandardInput.Close();
            }
            catch (Exception) { } // espeak-ng already ended (cancelled)
        }

        public void SpeakAsyncCancelAll()
        {
            Process[] cancelled;
            lock (running) { cancelled = running.ToArray(); running.Clear(); }
            foreach (Process process in cancelled)
            {
                try { process.Kill(); } catch (Exception) { }
            }
        }

        private void Complete(bool cancelled)
        {
            context.Post(_ => SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs(cancelled)), null);
        }
    }
}
