// Stands in for System.Speech (Windows speech synthesis), which Mono does not have: the text is
// handed to Debian's espeak-ng (Japanese voice, male or female variant) and written to stderr as
// "speak: <text>" when its speaking starts. As on Windows, SpeakAsync queues a prompt and returns it,
// and SpeakAsyncCancelAll completes the spoken and queued ones as cancelled. Only the members the
// program calls are here.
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

    public class Prompt
    {
        public Prompt(string textToSpeak) { Text = textToSpeak; }

        internal string Text { get; }

        public bool IsCompleted { get; internal set; }
    }

    public abstract class PromptEventArgs : AsyncCompletedEventArgs
    {
        internal PromptEventArgs(Prompt prompt, bool cancelled) : base(null, cancelled, prompt) { Prompt = prompt; }

        public Prompt Prompt { get; }
    }

    public class SpeakCompletedEventArgs : PromptEventArgs
    {
        internal SpeakCompletedEventArgs(Prompt prompt, bool cancelled) : base(prompt, cancelled) { }
    }

    public class SpeechSynthesizer
    {
        // Raised once per SpeakAsync (also when cancelled), always posted to the context of the constructing thread.
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        private readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        // Prompts are spoken one at a time, in the order asked for; the rest wait in the queue.
        private readonly Queue<Prompt> queue = new Queue<Prompt>();
        private Prompt current;
        private Process running;
        private string voice = "ja+m3";

        public int Volume { get; set; } = 100;

        public void SelectVoiceByHints(VoiceGender gender, VoiceAge age, int voiceAlternate, CultureInfo culture)
        {
            voice = culture.TwoLetterISOLanguageName + (gender == VoiceGender.Female ? "+f3" : "+m3");
        }

        public Prompt SpeakAsync(string textToSpeak)
        {
            var prompt = new Prompt(textToSpeak);
            lock (queue) queue.Enqueue(prompt);
            SpeakNext();
            return prompt;
        }

        // Starts the first queued prompt unless one is being spoken.
        private void SpeakNext()
        {
            Prompt prompt;
            var process = new Process { EnableRaisingEvents = true };
            bool started = false;
            lock (queue)
            {
                if (current != null || queue.Count == 0) return;
                prompt = current = queue.Dequeue();
                Console.Error.WriteLine("speak: " + prompt.Text);
                process.StartInfo = new ProcessStartInfo("espeak-ng", "-v " + voice + " -a " + Volume * 2)
                {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true
                };
                process.Exited += (s, e) => Finish(prompt);
                try
                {
                    started = process.Start();
                    running = process;
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("speak: espeak-ng: " + ex.Message);
                }
            }
            if (!started)
            {
                Finish(prompt);
                return;
            }
            try
            {
                process.BeginErrorReadLine();
                byte[] bytes = Encoding.UTF8.GetBytes(prompt.Text);
                process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                process.StandardInput.Close();
            }
            catch (Exception) { } // espeak-ng already ended (cancelled)
        }

        // The prompt was spoken to its end (or espeak-ng failed); a cancelled one is already completed.
        private void Finish(Prompt prompt)
        {
            lock (queue)
            {
                if (current != prompt) return;
                current = null;
                running = null;
            }
            Complete(prompt, false);
            SpeakNext();
        }

        public void SpeakAsyncCancelAll()
        {
            var cancelled = new List<Prompt>();
            Process process;
            lock (queue)
            {
                if (current != null) cancelled.Add(current);
                cancelled.AddRange(queue);
                queue.Clear();
                current = null;
                process = running;
                running = null;
            }
            try { process?.Kill(); } catch (Exception) { }
            foreach (Prompt prompt in cancelled)
            {
                Complete(prompt, true);
            }
        }

        private void Complete(Prompt prompt, bool cancelled)
        {
            prompt.IsCompleted = true;
            context.Post(_ => SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs(prompt, cancelled)), null);
        }
    }
}
