/*
 * Collapses a burst of Start calls into one OnTime event that fires after input has been quiet for
 * a set interval. Each Start records a timestamp and a sender. When no loop is running, Start
 * launches a background task that polls every 100 ms. Once the current time passes the last
 * timestamp plus the interval, the task raises OnTime on the UI dispatcher with the latest sender,
 * cancels its token and ends. Stop cancels the token, so the loop exits at its next check without
 * firing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace TorriTro.TimeAxis
{
    public class DelayMessageInvoker
    {
        /// <summary>
        /// Null until the first Start. Once this task has completed, the next Start must launch a
        /// fresh loop.
        /// </summary>
        private Task _waitTask = null;
        /// <summary>
        /// The quiet period after the last Start. It defaults to 120 ms and is replaced by the
        /// constructor argument.
        /// </summary>
        private TimeSpan _interval = TimeSpan.FromMilliseconds(120.0d);
        /// <summary>
        /// The running loop reads this on every poll, so each later Start pushes the firing time
        /// further out.
        /// </summary>
        private DateTime _last;
        private CancellationTokenSource _cancellationTokenSource;
        private object _tempSender;
        public bool IsRequesting
        {
            get
            {
                if (_waitTask == null)
                    return false;

                return !_waitTask.IsCompleted;
            }
        }

        public event EventHandler<EventArgs> OnTime;

        public DelayMessageInvoker(TimeSpan delayTime)
        {
            _interval = delayTime;
        }

        public DelayMessageInvoker()
        {
        }

        /// <summary>
        /// Start calls this when no loop is running, or when the running loop was stopped and will
        /// read the new source instead. The old source is disposed before it is replaced.
        /// </summary>
        private void CreateCancellationTokenSource()
        {
            if (_cancellationTokenSource != null)
                _cancellationTokenSource.Dispose();

            _cancellationTokenSource = new CancellationTokenSource();
        }

        public void Stop()
        {
            _cancellationTokenSource?.Cancel();
        }

        public void Start(DateTime time, object sender)
        {
            _last = time;
            _tempSender = sender;

            // A running loop already reads _last and _tempSender, so only those two fields change
            // while it runs, unless it was stopped and has not yet seen the cancellation.
            if (_waitTask == null)
            {
                CreateCancellationTokenSource();
                _waitTask = Task.Run(DelayTrigger);
            }
            else
            {
                if (_waitTask.IsCompleted)
                {
                    CreateCancellationTokenSource();
                    _waitTask = Task.Run(DelayTrigger);
                }
                else if (_cancellationTokenSource.IsCancellationRequested)
                {
                    CreateCancellationTokenSource();
                }
            }
        }

        public void DelayTrigger()
        {
            while (!_cancellationTokenSource.IsCancellationRequested)
            {
                // Firing happens on the first poll after the deadline. The real delay is therefore
                // the interval plus up to 100 ms.
                Thread.Sleep(100);

                DateTime time = _last + _interval;

                if (DateTime.Now > time)
                {
                    try
                    {
                        // Invoke runs the handlers on the UI thread and blocks this loop until
                        // they return.
                        Application.Current.Dispatcher.Invoke(() => OnTime?.Invoke(_tempSender, EventArgs.Empty));
                    }
                    catch (Exception)
                    {
                    }

                    if (_last + _interval != time)
                        continue;

                    _cancellationTokenSource?.Cancel();
                    return;
                }
            }
        }
    }
}
