/*
 * Moves a label to a random spot inside its form's client area at a fixed interval, to prevent
 * screen burn-in. Start launches a background thread that waits on a reset event for the interval.
 * Each time the wait times out and the global burn-in setting is on, MoveOnce posts the move to
 * the form's UI thread. Stop sets the event to wake the thread, then waits briefly for it to end.
 * MoveOnce does nothing unless Start has been called first.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AppManager
{
    public sealed class BurnInStatusLabelMover : IDisposable
    {
        private readonly Form _form;
        private readonly Control _label;
        private readonly int _intervalMs;
        private readonly int _marginPx;
        private Thread _thread;
        private volatile bool _running;
        private readonly ManualResetEventSlim _stop = new ManualResetEventSlim(false);
        private readonly Random _rng = new Random(Guid.NewGuid().GetHashCode());

        public BurnInStatusLabelMover(Form form, Control label, int intervalMs = 20000, int marginPx = 12)
        {
            _form = form ?? throw new ArgumentNullException("form");
            _label = label ?? throw new ArgumentNullException("label");
            // The interval has a floor of one second, so a value of 500 becomes 1000.
            _intervalMs = Math.Max(1000, intervalMs);
            _marginPx = Math.Max(0, marginPx);
        }

        public void Start()
        {
            // A second Start call while running is ignored, so only one loop thread exists.
            if (_running) { return; }
            if (_form.IsDisposed) { return; }

            _stop.Reset();
            _running = true;

            _thread = new Thread(ThreadLoop);
            _thread.IsBackground = true;
            _thread.Name = "BurnInStatusLabelMover";
            _thread.Start();
        }

        public void Stop()
        {
            _running = false;
            // Setting the event makes the pending Wait return true at once, so the loop ends
            // without waiting out the interval.
            try { _stop.Set(); } catch { }

            try
            {
                if (_thread != null && _thread.IsAlive)
                {
                    // The join is capped at 300 ms, so Stop returns even if the thread is still
                    // busy.
                    _thread.Join(300);
                }
            }
            catch { }
        }

        private void ThreadLoop()
        {
            while (_running)
            {
                // Wait returns false when the interval elapses and true when Stop has set the
                // event.
                bool signaled = _stop.Wait(_intervalMs);
                if (signaled) { break; }

                // With the setting off, the loop keeps ticking but never moves the label.
                if (!GlobalObject_002.Instance.SerializeVar.cbImplement_Measures_to_Prevent_BurnIn_on_External_Displays) { continue; }
                MoveOnce();
            }
        }

        public void MoveOnce()
        {
            if (!_running) { return; }
            if (_form == null || _form.IsDisposed) { return; }
            if (_label == null || _label.IsDisposed) { return; }
            if (!_form.IsHandleCreated) { return; }

            try
            {
                // The move runs later on the UI thread, so the same state checks are repeated
                // inside the delegate.
                _form.BeginInvoke(new Action(() =>
                {
                    if (!_running) { return; }
                    if (_form.IsDisposed) { return; }
                    if (_label.IsDisposed) { return; }
                    if (!_form.Visible) { return; }

                    Size labelSize = GetLabelSize(_label);
                    Rectangle client = _form.ClientRectangle;

                    int minX = _marginPx;
                    int minY = _marginPx;

                    // Example: a client 300 wide, a label 100 wide and a 12 px margin give maxX
                    // 188, so x falls in 12 to 188 inclusive.
                    int maxX = client.Width - labelSize.Width - _marginPx;
                    int maxY = client.Height - labelSize.Height - _marginPx;

                    // A label too big for the space is pinned at the margin.
                    if (maxX < minX) { maxX = minX; }
                    if (maxY < minY) { maxY = minY; }

                    int x = NextInt(minX, maxX + 1);
                    int y = NextInt(minY, maxY + 1);

                    _label.Location = new Point(x, y);
                    _label.BringToFront();
                }));
            }
            catch
            {
            }
        }

        private Size GetLabelSize(Control label)
        {
            try
            {
                Label lbl = label as Label;
                if (lbl != null)
                {
                    Size preferred = lbl.PreferredSize;
                    if (preferred.Width > 0 && preferred.Height > 0) { return preferred; }
                }
            }
            catch { }

            // This fallback covers non-Label controls and an empty preferred size; each dimension
            // is forced to at least 1.
            Size size = label.Size;
            if (size.Width <= 0) { size.Width = 1; }
            if (size.Height <= 0) { size.Height = 1; }
            return size;
        }

        private int NextInt(int minInclusive, int maxExclusive)
        {
            lock (_rng)
            {
                return _rng.Next(minInclusive, maxExclusive);
            }
        }

        public void Dispose()
        {
            // Stop runs first so the thread is woken before the event is disposed.
            Stop();
            try { _stop.Dispose(); } catch { }
        }
    }
}
